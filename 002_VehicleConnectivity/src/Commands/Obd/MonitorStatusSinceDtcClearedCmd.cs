/*
 * Decodes the reply to an OBD mode 01 request with parameter 0x01 into a DTC count, a MIL flag, an
 * ignition type and two lists of emission monitors, and turns those lists into JSON. ParseResult
 * empties both lists and checks the first response. It then reads the ignition-type bit and fills
 * the lists through SetSupportedMonitorStatus, choosing the spark or the compression monitor set.
 * CheckForDisabledMonitorStatus must run after ParseResult, because it only rewrites entries
 * already in the lists, using a second command's responses; a later ParseResult throws those
 * rewrites away. The JSON getters return null until a parse has filled the matching list.
 */
using VehicleConnectivity.Util;
using System;
using System.Collections.Generic;
using VehicleConnectivity.Defines;
using Newtonsoft.Json;
using VehicleConnectivity.Commands;

namespace VehicleConnectivity.Commands.Obd
{
    public class MonitorStatusSinceDtcClearedCmd : ObdCommand
    {
        /// <summary>
        /// The defaults set here (spark ignition, MIL off, no DTCs, empty lists) stand until the
        /// first successful ParseResult.
        /// </summary>
        public MonitorStatusSinceDtcClearedCmd(bool IsCanProtocol = false)
            : base(DiagLayer.ObdParameters.OBD_CMD_MODE_01, 0x01, IsCanProtocol)
        {
            IsSparkIgnitionType = true;
            IsMilActive = false;
            NumDtcs = 0;

            ContinuousMonitorsList = new List<ObdEmissionMonitor>();
            NonContinuousMonitorsList = new List<ObdEmissionMonitor>();
        }

        /// <summary>
        /// Holds the low seven bits of byte 2, so it ranges from 0 to 127.
        /// </summary>
        public byte NumDtcs { get; set; }
        public bool IsSparkIgnitionType { get; set; }
        public bool IsMilActive { get; set; }

        public List<ObdEmissionMonitor> ContinuousMonitorsList { get; set; }

        public List<ObdEmissionMonitor> NonContinuousMonitorsList { get; set; }

        public override int ParseResult()
        {
            // A failed parse still empties both lists, but it leaves NumDtcs, IsMilActive and
            // IsSparkIgnitionType at their earlier values.
            ContinuousMonitorsList.Clear();                     //Clear monitor lists in case of re-parse
            NonContinuousMonitorsList.Clear();

            removeInvalidResponses();

            // Only the first message's length is checked. Six bytes cover indexes 2 to 5, which
            // the steps below read.
            if (RespMsgs.Count == 0 || RespMsgs[0].MsgData.Length < 6)
            {
                return Error.ERR_NO_RESP_ECU.Code;
            }

            // A clear 0x08 bit in byte 3 means spark ignition. For example, 0x07 & 0x08 = 0 gives
            // spark, while 0x0F & 0x08 = 0x08 gives compression.
            IsSparkIgnitionType = (RespMsgs[0].MsgData[ObdEmissionMonitor.VEHICLE_TYPE_BYTE] & ObdEmissionMonitor.VEHICLE_TYPE_FLAG) != ObdEmissionMonitor.VEHICLE_TYPE_FLAG;
            SetNumDtcsAndMilStatus();
            SetStatusOfContinuousMonitors();
           
            // Each parse builds only one non-continuous set: seven spark monitors or six
            // compression monitors. The list order follows the call order below.
            if (IsSparkIgnitionType)
            {
                SetStatusOfNonContinuousSparkIgnMonitors();
            }
            else
            {
                SetStatusOfNonContinuousCompressionIgnMonitors();
            }

            return Error.SUCCESS.Code;
        }

        protected void SetStatusOfNonContinuousCompressionIgnMonitors()
        {
            // Byte 4 says which monitors exist and byte 5 holds their completion bits. Each
            // monitor tests the same flag value in both bytes.
            byte supportByte = AggregateByteFromAllResponses(ObdEmissionMonitor.NON_CONTINUOUS_TESTS_SUPPORTED_BYTE);
            byte statusByte = AggregateByteFromAllResponses(ObdEmissionMonitor.NON_CONTINUOUS_TESTS_STATUS_BYTE);

            SetSupportedMonitorStatus(NonContinuousMonitorsList, supportByte, statusByte, ObdEmissionMonitor.NMHC_CATALYST_FLAG, ObdEmissionMonitor.NMHC_CATALYST_FLAG, ObdEmissionMonitor.NMHC_CATALYST);
            SetSupportedMonitorStatus(NonContinuousMonitorsList, supportByte, statusByte, ObdEmissionMonitor.NOX_ABSORBER_FLAG, ObdEmissionMonitor.NOX_ABSORBER_FLAG, ObdEmissionMonitor.NOX_ABSORBER);
            SetSupportedMonitorStatus(NonContinuousMonitorsList, supportByte, statusByte, ObdEmissionMonitor.BOOST_PRESSURE_FLAG, ObdEmissionMonitor.BOOST_PRESSURE_FLAG, ObdEmissionMonitor.BOOST_PRESSURE);
            SetSupportedMonitorStatus(NonContinuousMonitorsList, supportByte, statusByte, ObdEmissionMonitor.EXHAUST_GAS_SENSOR_FLAG, ObdEmissionMonitor.EXHAUST_GAS_SENSOR_FLAG, ObdEmissionMonitor.EXHAUST_GAS_SENSOR);
            SetSupportedMonitorStatus(NonContinuousMonitorsList, supportByte, statusByte, ObdEmissionMonitor.PM_FILTER_FLAG, ObdEmissionMonitor.PM_FILTER_FLAG, ObdEmissionMonitor.PM_FILTER);
            SetSupportedMonitorStatus(NonContinuousMonitorsList, supportByte, statusByte, ObdEmissionMonitor.EGR_COMPRESSION_FLAG, ObdEmissionMonitor.EGR_COMPRESSION_FLAG, ObdEmissionMonitor.EGR_COMPRESSION);
        }

        protected void SetStatusOfNonContinuousSparkIgnMonitors()
        {
            byte supportByte = AggregateByteFromAllResponses(ObdEmissionMonitor.NON_CONTINUOUS_TESTS_SUPPORTED_BYTE);
            byte statusByte = AggregateByteFromAllResponses(ObdEmissionMonitor.NON_CONTINUOUS_TESTS_STATUS_BYTE);

            SetSupportedMonitorStatus(NonContinuousMonitorsList, supportByte, statusByte, ObdEmissionMonitor.CATALYST_FLAG, ObdEmissionMonitor.CATALYST_FLAG, ObdEmissionMonitor.CATALYST);
            SetSupportedMonitorStatus(NonContinuousMonitorsList, supportByte, statusByte, ObdEmissionMonitor.HEATED_CATALYST_FLAG, ObdEmissionMonitor.HEATED_CATALYST_FLAG, ObdEmissionMonitor.HEATED_CATALYST);
            SetSupportedMonitorStatus(NonContinuousMonitorsList, supportByte, statusByte, ObdEmissionMonitor.EVAP_SYSTEM_FLAG, ObdEmissionMonitor.EVAP_SYSTEM_FLAG, ObdEmissionMonitor.EVAP_SYSTEM);
            SetSupportedMonitorStatus(NonContinuousMonitorsList, supportByte, statusByte, ObdEmissionMonitor.SECONDARY_AIR_FLAG, ObdEmissionMonitor.SECONDARY_AIR_FLAG, ObdEmissionMonitor.SECONDARY_AIR);
            SetSupportedMonitorStatus(NonContinuousMonitorsList, supportByte, statusByte, ObdEmissionMonitor.O2_SENSOR_FLAG, ObdEmissionMonitor.O2_SENSOR_FLAG, ObdEmissionMonitor.O2_SENSOR);
            SetSupportedMonitorStatus(NonContinuousMonitorsList, supportByte, statusByte, ObdEmissionMonitor.O2_SENSOR_HEATER_FLAG, ObdEmissionMonitor.O2_SENSOR_HEATER_FLAG, ObdEmissionMonitor.O2_SENSOR_HEATER);
            SetSupportedMonitorStatus(NonContinuousMonitorsList, supportByte, statusByte, ObdEmissionMonitor.EGR_SPARK_FLAG, ObdEmissionMonitor.EGR_SPARK_FLAG, ObdEmissionMonitor.EGR_SPARK);
        }

        protected void SetStatusOfContinuousMonitors()
        {
            // A single byte carries both parts: support bits in the low nibble and status bits in
            // the high nibble. For example, 0x17 makes misfire, fuel system and components
            // supported, and misfire alone Not_Complete.
            byte byteVal = AggregateByteFromAllResponses(ObdEmissionMonitor.CONTINUOUS_TESTS_BYTE);

            SetSupportedMonitorStatus(ContinuousMonitorsList, byteVal, byteVal, ObdEmissionMonitor.MISFIRE_FLAG, ObdEmissionMonitor.MISFIRE_STATUS_FLAG, ObdEmissionMonitor.MISFIRE);
            SetSupportedMonitorStatus(ContinuousMonitorsList, byteVal, byteVal, ObdEmissionMonitor.FUEL_SYSTEM_FLAG, ObdEmissionMonitor.FUEL_SYSTEM_STATUS_FLAG, ObdEmissionMonitor.FUEL_SYSTEM);
            SetSupportedMonitorStatus(ContinuousMonitorsList, byteVal, byteVal, ObdEmissionMonitor.COMPONENTS_FLAG, ObdEmissionMonitor.COMPONENTS_STATUS_FLAG, ObdEmissionMonitor.COMPONENTS);
        }

        /// <summary>
        /// Every call adds exactly one entry. A monitor is supported only when all bits of
        /// supportedFlag are set, and a clear status bit means Complete. The stored StatusBitFlag
        /// is statusFlag, which CheckForDisabledMonitorStatus later reads. For example, support
        /// byte 0x01 and status byte 0x00 with flag 0x01 give Complete.
        /// </summary>
        protected void SetSupportedMonitorStatus(List<ObdEmissionMonitor> monitorsList, byte supportedByte, byte statusByte, byte supportedFlag, byte statusFlag, String monitorName)
        {
            if ((supportedByte & supportedFlag) == supportedFlag)
            {
                if ((statusByte & statusFlag) == 0x00)
                {
                    monitorsList.Add(new ObdEmissionMonitor(monitorName, ObdEmissionMonitor.COMPLETE, statusFlag));
                }
                else
                {
                    monitorsList.Add(new ObdEmissionMonitor(monitorName, ObdEmissionMonitor.NOT_COMPLETE, statusFlag));
                }
            }
            else
            {
                monitorsList.Add(new ObdEmissionMonitor(monitorName, ObdEmissionMonitor.NOT_SUPPORTED, statusFlag));
            }
        }

        public void CheckForDisabledMonitorStatus(ObdCommand monitorStatusThisDriveCycleCmd)
        {
            // Both bytes come from the other command's responses, not from this one's.
            byte continuousMonStatus = monitorStatusThisDriveCycleCmd.AggregateByteFromAllResponses(ObdEmissionMonitor.CONTINUOUS_TESTS_BYTE);
            byte nonContMonSupported = monitorStatusThisDriveCycleCmd.AggregateByteFromAllResponses(ObdEmissionMonitor.NON_CONTINUOUS_TESTS_SUPPORTED_BYTE);

            foreach (ObdEmissionMonitor continuousMonitor in ContinuousMonitorsList)
            {
                // The continuous enable bit, four places below the status flag, is tested against
                // the continuous byte, e.g. misfire 0x01 against byte 3.
                if ((continuousMonitor.MonitorStatus == ObdEmissionMonitor.NOT_COMPLETE) && ((continuousMonStatus & (continuousMonitor.StatusBitFlag >> 4)) == 0x00))
                {
                    continuousMonitor.MonitorStatus = ObdEmissionMonitor.DISABLED;
                }
            }
            foreach (ObdEmissionMonitor nonContinuousMonitor in NonContinuousMonitorsList)
            {
                // For non-continuous monitors, the stored flag is tested directly against the
                // other command's byte 4. A Not_Complete catalyst (0x01) becomes Disabled when
                // that byte has bit 0x01 clear.
                if ((nonContinuousMonitor.MonitorStatus == ObdEmissionMonitor.NOT_COMPLETE) && ((nonContMonSupported & nonContinuousMonitor.StatusBitFlag) == 0x00))
                {
                    nonContinuousMonitor.MonitorStatus = ObdEmissionMonitor.DISABLED;
                }
            }
        }

        public String GetContinuousEmissionsMonitorsJsonResult()
        {
            // A null result separates "nothing parsed" from a parsed list, and it also follows a
            // failed parse, which leaves the list empty.
            if (ContinuousMonitorsList.Count == 0)
            {
                return null;
            }
            return GetEmissionsMonitorsJsonResult(ContinuousMonitorsList);
        }

        public String GetNonContinuousEmissionsMonitorsJsonResult()
        {
            if (NonContinuousMonitorsList.Count == 0)
            {
                return null;
            }
            return GetEmissionsMonitorsJsonResult(NonContinuousMonitorsList);
        }

        protected String GetEmissionsMonitorsJsonResult(List<ObdEmissionMonitor> monitorList)
        {
            Dictionary<string, string> monitorToStatusDict;
            List<Dictionary<string, string>> emissMonitors = new List<Dictionary<string, string>>();

            // Each monitor becomes an object with "name" and "value" keys, in list order. The
            // value is the status string, such as Complete or Disabled.
            foreach (ObdEmissionMonitor monitor in monitorList)
            {
                monitorToStatusDict = new Dictionary<string, string>();
                monitorToStatusDict.Add("name", monitor.MonitorName);
                monitorToStatusDict.Add("value", monitor.MonitorStatus);
                emissMonitors.Add(monitorToStatusDict);
            }

            return Utilities.ObjectToJsonWithException(emissMonitors);
        }

        protected void SetNumDtcsAndMilStatus()
        {
            byte aggregatedByte = AggregateByteFromAllResponses(ObdEmissionMonitor.DTC_STATUS_BYTE);

            // For example, 0x83 gives NumDtcs = 3 and IsMilActive = true, because the 0x80 bit is
            // masked out of the count and tested on its own.
            NumDtcs = (byte)(aggregatedByte & 0x7F);
            IsMilActive = (aggregatedByte & ObdEmissionMonitor.MIL_STATUS_FLAG) == ObdEmissionMonitor.MIL_STATUS_FLAG;
        }
    }
}
