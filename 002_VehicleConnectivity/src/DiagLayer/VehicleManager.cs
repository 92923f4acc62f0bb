/*
 * Holds the diagnostic session state for one connected vehicle: the chosen diagnostic and bus
 * protocols, the discovered ECUs and which one is active, the VIN and the communication status.
 * IsParamSupported checks a DID against the active ECU's supported parameters.
 * GetCommandBySemantic builds protocol-specific commands and reads BusProtocol.IsCAN, so a bus
 * protocol must be assigned before any command is requested. VehicleCommStatus is a fixed set of
 * status objects used for CommStatus.
 */
using System;
using VehicleConnectivity.Commands.Obd;
using VehicleConnectivity.Commands;
using VehicleConnectivity.Beltevo;
using System.Collections.Generic;
using VehicleConnectivity.Util;

namespace VehicleConnectivity.DiagLayer
{
    public class VehicleManager
    {
        public DiagProtocols DiagProtocol { get; set; }

        public List<Ecu> EcuList { get; set; }

        public BusProtocols BusProtocol { get; set; }

        public Ecu ActiveEcu { get; set; }

        public Ecu ObdEcu { get; set; }

        public bool ObdPid41Supported;

        public Ecu SensorsEcu { get; set; }

        public String VIN { get; set; }

        public VehicleCommStatus CommStatus { get; set; }

        public MonitorStatusSinceDtcClearedCmd ObdMonitorStatusCmd { get; set; }

        //
        // OBD DTC PARAMETERS
        // when an ECU has no response, we need to repopulate these parameters in initialization
        public List<Command> ObdDtcParams { get; set; }

        //
        // Constructor
        //
        public VehicleManager()
        {
            // Every field is set through InitVehicleManager so the same reset can be run again on
            // an existing instance.
            InitVehicleManager();
        }

        /// <summary>
        /// Brings the session back to a no-communication J1979 state with an empty ECU list and no
        /// active, OBD or sensor ECU.
        /// </summary>
        protected void InitVehicleManager()
        {
            ObdMonitorStatusCmd = new MonitorStatusSinceDtcClearedCmd(false);
            ObdPid41Supported = false;
            ObdDtcParams = new List<Command>();
            CommStatus = VehicleCommStatus.NO_COMM;
            VIN = "";
            DiagProtocol = DiagProtocols.J1979;
            BusProtocol = null;
            EcuList = new List<Ecu>();
            ActiveEcu = null;
            ObdEcu = null;
            SensorsEcu = null;
        }

        public Boolean IsParamSupported(short didNumber)
        {
            Boolean ret = false;
            // With no active ECU nothing can be supported, so this returns false instead of
            // dereferencing null.
            if (ActiveEcu == null)
            {
                return false;
            }
            // Linear scan that stops at the first parameter whose DidNumber matches; a duplicate
            // DID later in the list is never reached.
            foreach (VehicleParameter param in ActiveEcu.SupportedParametersList)
            {
                if (param.DidNumber == didNumber)
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }


        public Command GetCommandBySemantic(DiagCommands commandSemantic, object xtraInfo = null)
        {
            Command cmd;
            // J1979 is the only diagnostic protocol handled; any other DiagProtocol value returns
            // null.
            switch (DiagProtocol)
            {
                case DiagProtocols.J1979:
                    cmd = DiagProtocolJ1979.GetCommandBySemantic(commandSemantic, xtraInfo, BusProtocol.IsCAN);
                    break;
                default:
                    cmd = null;
                    break;
            }
            return cmd;
        }
    }

    /// <summary>
    /// Closed set of statuses: the constructor is private, so only these five instances exist and
    /// they can be compared by reference.
    /// </summary>
    public sealed class VehicleCommStatus
    {
        public static readonly VehicleCommStatus NO_COMM_VCI = new VehicleCommStatus(1, "Offline");
        public static readonly VehicleCommStatus COMMUNICATING = new VehicleCommStatus(2, "Communicating");
        public static readonly VehicleCommStatus NO_COMM = new VehicleCommStatus(3, "No Communications");
        public static readonly VehicleCommStatus LOSS_COMM = new VehicleCommStatus(4, "Lost Communication");
        public static readonly VehicleCommStatus UNKNOWN = new VehicleCommStatus(5, "Unknown");

        public string Ecu_Status { get; private set; }
        public uint Status { get; private set; }

        private VehicleCommStatus(uint value, String name)
        {
            Ecu_Status = name;
            Status = value;
        }

        public override string ToString()
        {
            return Ecu_Status;
        }
    }
}
