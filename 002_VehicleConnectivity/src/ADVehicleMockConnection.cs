/*
 * Simulates an OBD vehicle connection with no hardware behind it. The constructor builds a
 * VehicleManager with a fixed VIN and a single ECU. That ECU holds active and pending DTCs,
 * supported PIDs, freeze-frame values and emission monitor statuses. executeCommand answers each
 * OBD request by building a response frame from per-PID value sequences in parameterValuesMap,
 * then lets the command parse that frame. DTC state is driven by time: ClearTroubleCodes turns the
 * MIL off, resets some monitors and stamps clearDtcTime. Once setDtcDelayMs has passed,
 * UpdateVehicleParameters turns the MIL back on and completes at most one monitor per list on each
 * call. Trouble codes and freeze frames are reported only while the MIL is active.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using VehicleConnectivity.Commands;
using VehicleConnectivity.Commands.Obd;
using VehicleConnectivity.Defines;
using VehicleConnectivity.DiagLayer;
using VehicleConnectivity.Util;
using VehicleConnectivity.Beltevo;

namespace VehicleConnectivity
{
    /// <summary>
    /// Overrides the ADVehicleConnection operations with canned results, so callers of the base
    /// type get plausible data. The base is constructed with null as its first argument, and every
    /// vehicle state used here is set on vehicleMngr in this class.
    /// </summary>
    public class ADVehicleMockConnection : ADVehicleConnection
    {
        /// <summary>
        /// Milliseconds that must pass after clearDtcTime before UpdateVehicleParameters
        /// reactivates the MIL; the constructor sets it to 6000.
        /// </summary>
        protected int setDtcDelayMs;
        /// <summary>
        /// Set at construction and again on every ClearTroubleCodes, so the MIL first comes on
        /// about 6 s after construction, and again 6 s after each clear.
        /// </summary>
        protected DateTime clearDtcTime;
        /// <summary>
        /// Mock values keyed by OBD PID number. executeCommand indexes this map directly, so a
        /// command whose PID has no entry makes the Dictionary indexer throw KeyNotFoundException
        /// instead of returning an error code.
        /// </summary>
        protected Dictionary<short, ObdParameterMockData> parameterValuesMap;

        /// <summary>
        /// Order matters here. vehicleMngr must exist before anything else is written to it.
        /// BusProtocol must be set before the monitor-status command reads IsCAN.
        /// ObdMonitorStatusCmd must exist before initMockEmissionsStatusValues fills its lists.
        /// </summary>
        public ADVehicleMockConnection(ILogger _logger) : base(null, _logger)
        {
            vehicleMngr = new VehicleManager();
            vehicleMngr.BusProtocol = Beltevo.BusProtocols.GetBusProtocol(6);
            vehicleMngr.VIN = "3GNFK16Z92G000000";
            vehicleMngr.CommStatus = VehicleCommStatus.COMMUNICATING;

            // Two mode-1 commands with preset data are put into ObdDtcParams directly, so their
            // values come from ParameterData rather than from parameterValuesMap.
            ObdCommand milDtcsCmd = new ObdCommand(1, 48, IsCanProtocol);
            milDtcsCmd.VehParameter.IsImperialUnits = true;
            milDtcsCmd.VehParameter.ParameterData = 10;

            ObdCommand distanceCmd = new ObdCommand(1, 33, IsCanProtocol);
            distanceCmd.VehParameter.IsImperialUnits = true;
            distanceCmd.VehParameter.ParameterData = 127.4;

            vehicleMngr.ObdDtcParams = new List<Command>();
            vehicleMngr.ObdDtcParams.Add(milDtcsCmd);
            vehicleMngr.ObdDtcParams.Add(distanceCmd);

            // The map must be created before initParametersValuesMap, which only adds to it.
            parameterValuesMap = new Dictionary<short, ObdParameterMockData>();
            initParametersValuesMap();

            setDtcDelayMs = 6000;
            clearDtcTime = DateTime.Now;
            // One ECU serves as the sensors, OBD and active ECU, so every DTC and freeze-frame
            // lookup reads the same lists.
            Ecu mockEcu = new Ecu(0x10);
            vehicleMngr.EcuList.Add(mockEcu);
            initMockEcu(mockEcu);

            vehicleMngr.SensorsEcu = mockEcu;
            vehicleMngr.ObdEcu = mockEcu;
            vehicleMngr.ActiveEcu = mockEcu;

            // Needs BusProtocol from above; initMockEmissionsStatusValues then fills this
            // command's monitor lists.
            vehicleMngr.ObdMonitorStatusCmd = new MonitorStatusSinceDtcClearedCmd(vehicleMngr.BusProtocol.IsCAN);
            initMockEmissionsStatusValues();

            
        }

        /// <summary>
        /// Blocks the calling thread for 3 s to imitate connection time, then reports success
        /// without changing any state.
        /// </summary>
        public override int VehicleConnectSequence()
        {
            int retCode = Error.SUCCESS.Code;
            Task.Delay(3000).Wait();

            return retCode;
        }

        /// <summary>
        /// Nothing to release, so it just reports success.
        /// </summary>
        public override int StopCommunications()
        {
            int retCode = Error.SUCCESS.Code;
            
            return retCode;
        }

        /// <summary>
        /// Supported PIDs are already fixed by initMockEcu, so there is nothing to query.
        /// </summary>
        public override int SetSupportedOBDPids()
        {
            int retCode = Error.SUCCESS.Code;

            return retCode;
        }

        /// <summary>
        /// Does nothing until setDtcDelayMs has passed since clearDtcTime, and returns 0 either
        /// way.
        /// </summary>
        public override int UpdateVehicleParameters()
        {

            // This stays true on every later call until the next clear, so the MIL and DTC count
            // are reasserted each time, and one more monitor per list may complete.
            if ((DateTime.Now - clearDtcTime).TotalMilliseconds >= setDtcDelayMs)
            {
                    vehicleMngr.ObdMonitorStatusCmd.IsMilActive = true;
                    // With the DTCs added in initMockEcu this is 8, since the active list holds
                    // eight codes.
                    vehicleMngr.ObdMonitorStatusCmd.NumDtcs = (byte)vehicleMngr.ActiveEcu.ActiveDtcs.Count;

                    // The break means each call completes only the first NOT_COMPLETE monitor.
                    // After a clear, the non-continuous list has indices 1, 4 and 6 pending, so
                    // three calls past the delay complete them in that order. NOT_SUPPORTED
                    // entries never match and stay as they are.
                    foreach (ObdEmissionMonitor monitor in vehicleMngr.ObdMonitorStatusCmd.NonContinuousMonitorsList)
                    {
                        if (monitor.MonitorStatus.Equals(ObdEmissionMonitor.NOT_COMPLETE))
                        {
                            monitor.MonitorStatus = ObdEmissionMonitor.COMPLETE;
                            break;
                        }
                    }
                    // Only FUEL_SYSTEM (index 1) starts as NOT_COMPLETE here, so the first call
                    // past the delay completes it and later calls find nothing.
                    foreach (ObdEmissionMonitor monitor in vehicleMngr.ObdMonitorStatusCmd.ContinuousMonitorsList)
                    {
                        if (monitor.MonitorStatus.Equals(ObdEmissionMonitor.NOT_COMPLETE))
                        {
                            monitor.MonitorStatus = ObdEmissionMonitor.COMPLETE;
                            break;
                        }
                    }

                    // The JSON snapshots must be rebuilt after changing statuses, or the inherited
                    // properties would keep reporting the old monitor states.
                    NonContinuousEmissionsMonitors = vehicleMngr.ObdMonitorStatusCmd.GetNonContinuousEmissionsMonitorsJsonResult();
                    ContinuousEmissionsMonitors = vehicleMngr.ObdMonitorStatusCmd.GetContinuousEmissionsMonitorsJsonResult();
            }
                return 0;
        }

        public override int GetNumberOfFreezeFrame()
        {
            // A single freeze frame exists only while the MIL is active.
            int numFreezeFrames = vehicleMngr.ObdMonitorStatusCmd.IsMilActive ? 1 : 0;

            return numFreezeFrames;
        }
        public override bool IsFreezeFrameDataPresent(int frameNum)
        {
            // Only frame index 0 exists, and only while the MIL is active.
            return vehicleMngr.ObdMonitorStatusCmd.IsMilActive && frameNum == 0;
        }

        public override string GetTroubleCodes()
        {
            // ActiveDtcs itself is never emptied. While the MIL is off, an empty list is reported
            // instead, so the same eight codes reappear once UpdateVehicleParameters turns the MIL
            // back on.
            if (vehicleMngr.ObdMonitorStatusCmd.IsMilActive)
            {
                return returnTroubleCodesJsonResponse(vehicleMngr.ActiveEcu.ActiveDtcs);
            }
            else
            {
                return returnTroubleCodesJsonResponse(new List<string>());
            }
        }

        public override string GetPendingTroubleCodes()
        {
            // Pending codes are gated by the MIL as well, so they are hidden between a clear and
            // the next reactivation.
            if (vehicleMngr.ObdMonitorStatusCmd.IsMilActive)
            {
                return returnTroubleCodesJsonResponse(vehicleMngr.ActiveEcu.PendingDtcs);
            }
            else
            {
                return returnTroubleCodesJsonResponse(new List<string>());
            }
        }
        public override int ClearTroubleCodes()
        {
            int retCode = Error.SUCCESS.Code;
            ClearCodesCommand cmd = new ClearCodesCommand(4, IsCanProtocol);
            // Turning the MIL off makes GetTroubleCodes, GetPendingTroubleCodes and the
            // freeze-frame methods report nothing until UpdateVehicleParameters runs after the
            // delay.
            vehicleMngr.ObdMonitorStatusCmd.IsMilActive = false;
            vehicleMngr.ObdMonitorStatusCmd.NumDtcs = 0;

                            // These fixed indices are exactly the monitors that
                            // initMockEmissionsStatusValues creates as NOT_COMPLETE, so a clear
                            // restores the initial statuses. They depend on the insertion order
                            // there; reordering those Add calls changes which monitors get reset.
                            vehicleMngr.ObdMonitorStatusCmd.ContinuousMonitorsList[1].MonitorStatus = 
                            ObdEmissionMonitor.NOT_COMPLETE;
                            vehicleMngr.ObdMonitorStatusCmd.NonContinuousMonitorsList[1].MonitorStatus =
                            ObdEmissionMonitor.NOT_COMPLETE;
                            vehicleMngr.ObdMonitorStatusCmd.NonContinuousMonitorsList[4].MonitorStatus =
                            ObdEmissionMonitor.NOT_COMPLETE;
                            vehicleMngr.ObdMonitorStatusCmd.NonContinuousMonitorsList[6].MonitorStatus =
                            ObdEmissionMonitor.NOT_COMPLETE;
                            // Rebuilt so the inherited JSON properties match the reset statuses.
                            NonContinuousEmissionsMonitors = vehicleMngr.ObdMonitorStatusCmd.GetNonContinuousEmissionsMonitorsJsonResult();
                        ContinuousEmissionsMonitors = vehicleMngr.ObdMonitorStatusCmd.GetContinuousEmissionsMonitorsJsonResult();

            // Restarts the delay that UpdateVehicleParameters measures against.
            clearDtcTime = DateTime.Now;

            return retCode;
        }

        /// <summary>
        /// Always answers 0 because there is no link to check.
        /// </summary>
        public override int Ping()
        {
            return 0;
        }

        /// <summary>
        /// Always passes, since no real communication takes place.
        /// </summary>
        public override bool VehicleCommTest()
        {
            bool commTestResult = true;
            return commTestResult;
        }

        /// <summary>
        /// Returns ERR_FAILED only for a null command; any other command gets SUCCESS and a
        /// synthesized response. The command's previous responses are replaced by that one message,
        /// then ParseResult decodes it.
        /// </summary>
        public override int executeCommand(Command command)
        {
            int retCode = Error.ERR_FAILED.Code;
            if (command == null)
            {
                return retCode;
            }
            retCode = Error.SUCCESS.Code;

            // Eight-byte frame: response mode, PID, then one or two data bytes. The remaining
            // bytes stay zero.
            byte[] respBytes = new byte[8];
            // OBD positive responses add 0x40 to the request mode, so mode 1 answers as 0x41.
            respBytes[0] = (byte)(0x40 | command.Mode);
            respBytes[1] = (byte)(command.VehParameter.PidNumber);
            // GetNextValue is called exactly once per command, so whatever sequence state it keeps
            // advances once per request.
            short pidValue = parameterValuesMap[command.VehParameter.PidNumber].GetNextValue();
            if (parameterValuesMap[command.VehParameter.PidNumber].DataSize == 1)
            {
                // A one-byte PID sends only the low byte; for example, value 130 for PID 0x0D
                // becomes 0x82.
                respBytes[2] = (byte)(pidValue & 0x00FF);
            }
            else
            {
                // Two-byte values are written big-endian; for example, 16400 for PID 0x0C is
                // 0x4010, giving bytes 0x40 then 0x10.
                respBytes[2] = (byte)((pidValue >> 8)& 0x00FF);
                respBytes[3] = (byte)(pidValue & 0x00FF);
            }

            BELTEVO_Msg msg = new BELTEVO_Msg(respBytes, 0);
            command.RespMsgs.Clear();
            command.RespMsgs.Add(msg);
            command.ParseResult();

            // A 25 ms pause per command imitates bus latency and blocks the caller.
            Task.Delay(25).Wait();

            return retCode;
        }

        /// <summary>
        /// Appends to the monitor lists instead of replacing them, so it must run only once.
        /// ClearTroubleCodes relies on the order of the entries added here.
        /// </summary>
        protected void initMockEmissionsStatusValues()
        {
            vehicleMngr.ObdMonitorStatusCmd.IsMilActive = false;
            vehicleMngr.ObdMonitorStatusCmd.IsSparkIgnitionType = true;
            vehicleMngr.ObdMonitorStatusCmd.NumDtcs = 0;
    		
            // Continuous order: 0 MISFIRE, 1 FUEL_SYSTEM, 2 COMPONENTS; only index 1 starts
            // NOT_COMPLETE.
            vehicleMngr.ObdMonitorStatusCmd.ContinuousMonitorsList.Add(new ObdEmissionMonitor(ObdEmissionMonitor.MISFIRE, ObdEmissionMonitor.COMPLETE, ObdEmissionMonitor.MISFIRE_STATUS_FLAG));
            vehicleMngr.ObdMonitorStatusCmd.ContinuousMonitorsList.Add(new ObdEmissionMonitor(ObdEmissionMonitor.FUEL_SYSTEM, ObdEmissionMonitor.NOT_COMPLETE, ObdEmissionMonitor.FUEL_SYSTEM_STATUS_FLAG));
            vehicleMngr.ObdMonitorStatusCmd.ContinuousMonitorsList.Add(new ObdEmissionMonitor(ObdEmissionMonitor.COMPONENTS, ObdEmissionMonitor.COMPLETE, ObdEmissionMonitor.COMPONENTS_STATUS_FLAG));
            // Non-continuous order runs from 0 CATALYST to 6 EGR_SPARK. Indices 1, 4 and 6 start
            // NOT_COMPLETE, and indices 3 and 5 are NOT_SUPPORTED.
            vehicleMngr.ObdMonitorStatusCmd.NonContinuousMonitorsList.Add(new ObdEmissionMonitor(ObdEmissionMonitor.CATALYST, ObdEmissionMonitor.COMPLETE, ObdEmissionMonitor.CATALYST_FLAG));
            vehicleMngr.ObdMonitorStatusCmd.NonContinuousMonitorsList.Add(new ObdEmissionMonitor(ObdEmissionMonitor.HEATED_CATALYST, ObdEmissionMonitor.NOT_COMPLETE, ObdEmissionMonitor.HEATED_CATALYST_FLAG));
            vehicleMngr.ObdMonitorStatusCmd.NonContinuousMonitorsList.Add(new ObdEmissionMonitor(ObdEmissionMonitor.EVAP_SYSTEM, ObdEmissionMonitor.COMPLETE, ObdEmissionMonitor.EVAP_SYSTEM_FLAG));
            vehicleMngr.ObdMonitorStatusCmd.NonContinuousMonitorsList.Add(new ObdEmissionMonitor(ObdEmissionMonitor.SECONDARY_AIR, ObdEmissionMonitor.NOT_SUPPORTED, ObdEmissionMonitor.SECONDARY_AIR_FLAG));
            vehicleMngr.ObdMonitorStatusCmd.NonContinuousMonitorsList.Add(new ObdEmissionMonitor(ObdEmissionMonitor.O2_SENSOR, ObdEmissionMonitor.NOT_COMPLETE, ObdEmissionMonitor.O2_SENSOR_FLAG));
            vehicleMngr.ObdMonitorStatusCmd.NonContinuousMonitorsList.Add(new ObdEmissionMonitor(ObdEmissionMonitor.O2_SENSOR_HEATER, ObdEmissionMonitor.NOT_SUPPORTED, ObdEmissionMonitor.O2_SENSOR_HEATER_FLAG));
            vehicleMngr.ObdMonitorStatusCmd.NonContinuousMonitorsList.Add(new ObdEmissionMonitor(ObdEmissionMonitor.EGR_SPARK, ObdEmissionMonitor.NOT_COMPLETE, ObdEmissionMonitor.EGR_SPARK_FLAG));

            // JSON snapshots are built once here so the inherited properties are valid before any
            // update or clear.
            NonContinuousEmissionsMonitors = vehicleMngr.ObdMonitorStatusCmd.GetNonContinuousEmissionsMonitorsJsonResult();
            ContinuousEmissionsMonitors = vehicleMngr.ObdMonitorStatusCmd.GetContinuousEmissionsMonitorsJsonResult();
        }

        /// <summary>
        /// Fills the ECU with eight active DTCs, six pending DTCs, 28 supported PIDs, the
        /// parameters derived from those PIDs, and fixed freeze-frame values.
        /// </summary>
        protected void initMockEcu(Ecu mockEcu)
        {
            //**************************
            //Create Active DTC List
            mockEcu.ActiveDtcs.Add("P2100");
            mockEcu.ActiveDtcs.Add("P0107");
            mockEcu.ActiveDtcs.Add("P0300");
            mockEcu.ActiveDtcs.Add("C0300");
            mockEcu.ActiveDtcs.Add("B0200");
            mockEcu.ActiveDtcs.Add("U0100");
            mockEcu.ActiveDtcs.Add("P1639");
            mockEcu.ActiveDtcs.Add("U1000");
            //**************************

            //**************************
            //Create Pending DTC List
            mockEcu.PendingDtcs.Add("P1708");
            mockEcu.PendingDtcs.Add("P0308");
            mockEcu.PendingDtcs.Add("P0307");
            mockEcu.PendingDtcs.Add("P0102");
            mockEcu.PendingDtcs.Add("U1600");
            mockEcu.PendingDtcs.Add("B2245");
            //**************************

            //*******************
            //Create Supported PIDs List
            mockEcu.SupportedPidsList.Add(0x03);
            mockEcu.SupportedPidsList.Add(0x12);
            mockEcu.SupportedPidsList.Add(0x1E);
            mockEcu.SupportedPidsList.Add(0x51);
            mockEcu.SupportedPidsList.Add(0x04);
            mockEcu.SupportedPidsList.Add(0x05);
            mockEcu.SupportedPidsList.Add(0x06);
            mockEcu.SupportedPidsList.Add(0x07);
            mockEcu.SupportedPidsList.Add(0x08);
            mockEcu.SupportedPidsList.Add(0x09);
            mockEcu.SupportedPidsList.Add(0x0B);
            mockEcu.SupportedPidsList.Add(0x0C);
            mockEcu.SupportedPidsList.Add(0x0D);
            mockEcu.SupportedPidsList.Add(0x0F);
            mockEcu.SupportedPidsList.Add(0x10);
            mockEcu.SupportedPidsList.Add(0x11);
            mockEcu.SupportedPidsList.Add(0x13);
            mockEcu.SupportedPidsList.Add(0x14);
            mockEcu.SupportedPidsList.Add(0x15);
            mockEcu.SupportedPidsList.Add(0x18);
            mockEcu.SupportedPidsList.Add(0x19);
            mockEcu.SupportedPidsList.Add(0x23);
            mockEcu.SupportedPidsList.Add(0x2C);
            mockEcu.SupportedPidsList.Add(0x2D);
            mockEcu.SupportedPidsList.Add(0x2E);
            mockEcu.SupportedPidsList.Add(0x2F);
            mockEcu.SupportedPidsList.Add(0x33);
            mockEcu.SupportedPidsList.Add(0x42);


            // This static ObdParameters setting is assigned before supported parameters are
            // expanded from the PID list below. 0x13 is also one of the supported PIDs.
            ObdParameters.O2SensorLocationPid = 0x13;

            //*********************
            //Create Supported Parameters List
            mockEcu.SupportedParametersList = new List<VehicleParameter>();
            foreach (short pidNum in mockEcu.SupportedPidsList)
            {
                ObdParameters.AddSupportedParametersForPid(pidNum, mockEcu.SupportedParametersList);
            }

            //**********************************
            //Create Freeze Frame Data
            VehicleParameter param;
            // The DTC stored as the freeze-frame cause matches one of the active codes added
            // above.
            param = new VehicleParameter(ObdParameters.ParamInfo[2]);
            param.ParameterData = "P0107";
            param.IsImperialUnits = true;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[273]);
            param.IsImperialUnits = true;
            param.ParameterData = 0.778;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[274]);
            param.IsImperialUnits = true;
            param.ParameterData = 0.25;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[289]);
            param.IsImperialUnits = true;
            param.ParameterData = 1.176;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[290]);
            param.IsImperialUnits = true;
            param.ParameterData = 0.452;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[3]);
            param.ParameterData = "Open Loop - Conditions not Satisfied";
            param.IsImperialUnits = true;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[259]);
            param.ParameterData = "Open Loop - Driving Conditions";
            param.IsImperialUnits = true;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[4]);
            param.ParameterData = 34;
            param.IsImperialUnits = true;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[5]);
            param.ParameterData = 192;
            param.IsImperialUnits = true;
            mockEcu.FreezeFrameData.Add(param);

            // Unlike most entries, this one and the three after it leave IsImperialUnits at its
            // default.
            param = new VehicleParameter(ObdParameters.ParamInfo[9]);
            param.ParameterData = 99.92;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[8]);
            param.ParameterData = 0;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[7]);
            param.ParameterData = 99.42;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[6]);
            param.ParameterData = 0;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[11]);
            param.ParameterData = 18.129;
            param.IsImperialUnits = true;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[12]);
            param.ParameterData = 2100;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[13]);
            param.ParameterData = 46;
            param.IsImperialUnits = true;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[15]);
            param.ParameterData = 22;
            param.IsImperialUnits = true;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[16]);
            param.ParameterData = 138.642;
            param.IsImperialUnits = true;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[17]);
            param.ParameterData = 38.111;
            param.IsImperialUnits = true;
            mockEcu.FreezeFrameData.Add(param);

            param = new VehicleParameter(ObdParameters.ParamInfo[66]);
            param.ParameterData = 10.840;
            param.IsImperialUnits = true;
            mockEcu.FreezeFrameData.Add(param);
            //**********************************

        }

        /// <summary>
        /// Each key is a PID, written in hex or decimal: 30, 81, 19, 20 and 21 are 0x1E, 0x51,
        /// 0x13, 0x14 and 0x15. Dictionary.Add throws ArgumentException on a repeated key, so each
        /// PID may appear only once.
        /// </summary>
        protected void initParametersValuesMap()
        {
            parameterValuesMap.Add(0x03, new ObdParameterMockData(0x1, 0x1, new List<short>(new short[] { 1, 2, 4, 8, 16 })));
            parameterValuesMap.Add(0x12, new ObdParameterMockData(0x1, 0x1, new List<short>(new short[] { 1, 2, 4, 8 })));
            parameterValuesMap.Add(30, new ObdParameterMockData(0x1, 0x1, new List<short>(new short[] { 0, 1 })));
            parameterValuesMap.Add(81, new ObdParameterMockData(0x1, 0x1, new List<short>(new short[] { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22 })));
            parameterValuesMap.Add(19, new ObdParameterMockData(0x1, 0x1, new List<short>(new short[] { 1, 2, 4, 8, 16, 32, 64, 128 })));
            parameterValuesMap.Add(0x04, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 0, 255 })));
            parameterValuesMap.Add(0x05, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 80, 144 })));
            parameterValuesMap.Add(0x06, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 40, 160 })));
            parameterValuesMap.Add(0x08, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 34, 176 })));
            parameterValuesMap.Add(0x09, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 50, 165 })));
            parameterValuesMap.Add(0x07, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 60, 180 })));
            parameterValuesMap.Add(0x0B, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 96, 160 })));
            // Only 0x0C, 0x10, 0x23 and 0x42 pass 0x2 as the second argument, and their values
            // exceed one byte; every other entry passes 0x1.
            parameterValuesMap.Add(0x0C, new ObdParameterMockData(0x0, 0x2, new List<short>(new short[] { 3200, 16400 })));
            parameterValuesMap.Add(0x0D, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 0, 130 })));
            parameterValuesMap.Add(0x0F, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 37, 96 })));
            parameterValuesMap.Add(0x10, new ObdParameterMockData(0x0, 0x2, new List<short>(new short[] { 384, 8208 })));
            parameterValuesMap.Add(0x11, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 0, 136 })));
            parameterValuesMap.Add(20, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 0, 255 })));
            parameterValuesMap.Add(21, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 64, 96 })));
            parameterValuesMap.Add(0x18, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 0, 255 })));
            parameterValuesMap.Add(0x19, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 50, 101 })));
            parameterValuesMap.Add(0x23, new ObdParameterMockData(0x0, 0x2, new List<short>(new short[] { 0, 12288 })));
            parameterValuesMap.Add(0x2C, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 0, 255 })));
            parameterValuesMap.Add(0x2D, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 128, 255 })));
            parameterValuesMap.Add(0x2E, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 0, 255 })));
            parameterValuesMap.Add(0x2F, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 0, 255 })));
            parameterValuesMap.Add(0x33, new ObdParameterMockData(0x0, 0x1, new List<short>(new short[] { 128, 255 })));
            // All values here fit in a signed short, which executeCommand splits into at most two
            // bytes.
            parameterValuesMap.Add(0x42, new ObdParameterMockData(0x0, 0x2, new List<short>(new short[] { 11776, 12000 })));
        }
    }
}
