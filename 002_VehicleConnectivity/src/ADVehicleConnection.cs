using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using VehicleConnectivity.Commands;
using VehicleConnectivity.Commands.Obd;
using VehicleConnectivity.Defines;
using VehicleConnectivity.DiagLayer;
using VehicleConnectivity.Util;
using VehicleConnectivity.Beltevo;

namespace VehicleConnectivity
{
    /// <summary>
    /// Owns one adapter link and the VehicleManager it fills in. beltevoLock serialises adapter
    /// traffic, diagObjectLock guards the results read by the HMI getters, and dataListLock guards
    /// currentDataList between the polling task and StartExecuteCommands.
    /// </summary>
    public class ADVehicleConnection
    {
        protected int ecuInitTimeoutMs;
        protected List<Int16> supportedParamList;
        protected VehicleManager vehicleMngr;
        protected IBeltevo beltevoInterface;
        protected ILogger logger;
        protected int lossOfCommCounter;
        protected DataList currentDataList;

        protected object beltevoLock = new object();
        protected object diagObjectLock = new object();
        protected object dataListLock = new object();

        protected BelteVoMode beltevoMode;
        protected Task BeltevoTask;
        protected CancellationTokenSource BeltevoTaskCTS;
        protected bool _testRunning;
        protected Task _performanceTest;
        protected CancellationTokenSource _performanceCancel;
        protected int _testSampleSize = 105;
        //PerformanceTest callback
        public EventHandler<double> performanceCallback = delegate { };
        public EventHandler finishedCallback = delegate { };
        //public properties
        public virtual string VIN { get { return vehicleMngr.VIN; } 
        }

        public bool IsCanProtocol
        {
            get
            {
                // Reports false until a VehicleManager exists.
                return vehicleMngr != null ? vehicleMngr.BusProtocol.IsCAN : false;
            }
        }

        public bool FFRead { get; protected set; }

        public string NonContinuousEmissionsMonitors { get; set; }
        public string ContinuousEmissionsMonitors { get; set; }


        /// <summary>
        /// This is the startup sequence of parameters, to use a different sequence/commands at a later stage
        /// a GetStartupParameters function can be created
        /// </summary>
        public Dictionary<ConfigurationParameters, Object> StartupParameters { get; set; }
        public List<byte> ProtocolScanOrder { get; set; }
        public int EcuTimeoutMs { get; set; }

        public string ParametersStringJson { get; set; }

        public virtual List<short> SupportedParametersList
        {
            get
            {
                // The same list instance is cleared and refilled on every get, so a reference a
                // caller keeps from an earlier get changes on the next one.
                supportedParamList.Clear();
                if (vehicleMngr.SensorsEcu != null)
                    foreach (VehicleParameter param in vehicleMngr.SensorsEcu.SupportedParametersList)
                    {
                        supportedParamList.Add(param.DidNumber);
                    }
                return supportedParamList;
            }
        }

        public string BusProtocol
        {
            get
            {
                return vehicleMngr != null ? vehicleMngr.BusProtocol.ProtocolName : "Unknown";
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_beltevoInterface"></param>
        /// <param name="_logger"></param>
        /// <param name="timeout"></param>
        public ADVehicleConnection(IBeltevo _beltevoInterface, ILogger _logger, int timeout = 0)
        {
            vehicleMngr = null;

            // Set logger
            logger = (_logger != null) ? _logger : new NativeLogger("BELTEVO", false);
            //Set VCI - 
            //The VCI object is created and passed from wherever the current instance was created.
            beltevoInterface = _beltevoInterface;

            // Sets both monitor JSON strings to "NA" entries before any vehicle is read.
            getEmissionsMonitorsNames();
            //Set some default values
            lossOfCommCounter = 0;
            currentDataList = null;
            beltevoMode = BelteVoMode.None;
            BeltevoTask = null;
            BeltevoTaskCTS = null;
            EcuTimeoutMs = timeout;
            ProtocolScanOrder = new List<byte>();
            // Protocols are tried in this order, and protocol 3 switches on auto detection when
            // reached.
            ProtocolScanOrder.Add((byte)6);
            ProtocolScanOrder.Add((byte)7);
            ProtocolScanOrder.Add((byte)1);
            ProtocolScanOrder.Add((byte)2);
            ProtocolScanOrder.Add((byte)5);
            ProtocolScanOrder.Add((byte)3);

            //default init time in MS
            ecuInitTimeoutMs = 1000;
            supportedParamList = new List<Int16>();
            //Set startup parameters - make sure this parameters are valid for your VCI. ie RESET_VCI must be valid for your interface
            ParametersStringJson = null;
            StartupParameters = new Dictionary<ConfigurationParameters, Object>();
            StartupParameters.Add(ConfigurationParameters.CLEAR_TX_BUFFER, null);
            StartupParameters.Add(ConfigurationParameters.CLEAR_RX_BUFFER, null);
            StartupParameters.Add(ConfigurationParameters.RESET_VCI, null);
            StartupParameters.Add(ConfigurationParameters.LOOPBACK, On_Off.Off);
            StartupParameters.Add(ConfigurationParameters.LINE_FEED, On_Off.Off);
            StartupParameters.Add(ConfigurationParameters.SET_PROTOCOL, (byte)6);
            StartupParameters.Add(ConfigurationParameters.TIMEOUT_MS, ecuInitTimeoutMs);
            //Only load OBD Parameters when the first ADVehicleConnection object is created
            if (ObdParameters.ParamInfo == null) ObdParameters.LoadParamInfo();
        }

        public virtual int VehicleConnectSequence()
        {
            int result = Error.COM_ERR_FAILED.Code;
            int nTries = 0; //number of tries, if loss of comm, try again or v versa based on protocol selection.
            // There are at most two attempts. A socket that is not connected, or a bus that
            // answered with an invalid protocol, ends the attempts at once because repeating them
            // cannot help.
            while (nTries++ < 2)
            {
                result = ConfigureVci();
                if (result == Error.SUCCESS.Code)
                {
                    logger.LogInfo("VCI Configuraton OK");
                    // A fresh VehicleManager is created on every attempt, so nothing learned by a
                    // failed attempt carries over.
                    vehicleMngr = new VehicleManager();
                    beltevoInterface.IsAutoDetectProtocol = false;
                    result = InitializeEcuCommunications();
                    if (result == Error.SUCCESS.Code)
                    {
                        break;
                    }
                    else if (result == Error.ERR_INVALID_PROTOCOL_ID.Code)
                        break;
                }
                else
                {
                    logger.LogError("EstablishVehicleCommunications failed. Error code: " + Error.getErrorMessage(result));
                    if (result == Error.COM_DEVICE_SOCKET_NOT_CONNECTED.Code)
                        break;
                }
            }
            if (result == Error.SUCCESS.Code)
            {
                vehicleMngr.CommStatus = VehicleCommStatus.COMMUNICATING;
                // Read the active emissions monitors status just to see if we are indeed able to talk
                MonitorStatusSinceDtcClearedCmd monitorsCmd = new MonitorStatusSinceDtcClearedCmd(false);
                // The command is built with CAN off because the bus type is not yet trusted here.
                // Its result code is replaced below, so only the monitor list decides whether the
                // VIN is read.
                result = executeCommand(monitorsCmd);
                //if emissions monitors are not supported that means we can't read vin
                if (monitorsCmd.NonContinuousMonitorsList != null 
                    && monitorsCmd.NonContinuousMonitorsList.Exists(monitor => monitor.MonitorStatus != ObdEmissionMonitor.NOT_SUPPORTED))
                {
                    vehicleMngr.VIN = getVIN();
                }
                else vehicleMngr.VIN = "";

                vehicleMngr.VIN = FilterVIN(vehicleMngr.VIN);
                // Only a null VIN counts as failure. An empty VIN, meaning the monitors were
                // unsupported or the ID was unreadable, still reports SUCCESS.
                result = vehicleMngr.VIN != null ? Error.SUCCESS.Code : Error.ERR_FAILED.Code;
                if (result == Error.SUCCESS.Code)
                {
                    logger.LogInfo(string.Format("Ecu Communications established. Bus Protocol: {0} Vin: {1}", vehicleMngr.BusProtocol.ProtocolName, vehicleMngr.VIN));
                }
                else
                {
                    logger.LogError("Read VIN failed. Error code: " + Error.getErrorMessage(result));
                }
            }
            return result;
        }

        public int ConfigureVci()
        {
            int result = Error.ERR_FAILED.Code;
            if (beltevoInterface == null || logger == null)
                return result;
            //reset vehicle manager
            vehicleMngr = null;

            try
            {
                //Change the configuration parameters, if an error occurs during any of the changes stop and return
                foreach (KeyValuePair<ConfigurationParameters, Object> param in StartupParameters)
                {
                    // Parameters are written in dictionary enumeration order and the first failure
                    // stops the rest, so a failing RESET_VCI leaves LOOPBACK, LINE_FEED, the
                    // protocol and the timeout unwritten.
                    result = beltevoInterface.WriteConfigurationParameter(param.Key, param.Value);
                    if (result != Error.SUCCESS.Code)
                        break;
                }
            }
            catch (Exception e)
            {
                // vehicleMngr has already been cleared above, so after a failure callers must not
                // use properties that dereference it.
                if (e != null)
                    logger.LogError(string.Format("Unknown Error establishing communications. Error: {0}",e.Message));
                else
                    logger.LogError("Unknown Error establishing communications");
                result = Error.ERR_FAILED.Code;
            }
            return result;
        }

        public virtual int StopCommunications()
        {
            int result = Error.COM_ERR_FAILED.Code;
            // Stopping is refused unless the link is currently COMMUNICATING, so a second stop
            // returns COM_ERR_FAILED.
            if (vehicleMngr == null || vehicleMngr.CommStatus != VehicleCommStatus.COMMUNICATING)
                return result;

            if (vehicleMngr.CommStatus == VehicleCommStatus.COMMUNICATING)
            {
                // For some busses issue the protocol reset
                if (vehicleMngr.BusProtocol.Protocol == 3
                    || vehicleMngr.BusProtocol.Protocol == 4
                    || vehicleMngr.BusProtocol.Protocol == 5)
                {
                    lock (beltevoLock)
                    {
                        result = beltevoInterface.WriteConfigurationParameter(ConfigurationParameters.WARM_RESET, null);
                    }
                } 
                else
                {
                    result = Error.SUCCESS.Code;
                }
            }
            if (result == Error.SUCCESS.Code)
            {
                vehicleMngr.CommStatus = VehicleCommStatus.NO_COMM_VCI;
                ((BELTEVO_ELM327)beltevoInterface).StopReadMessages();
            }
            return result;
        }

        /// <summary>
        /// Tries to identify the vehicle's current communication protocol.  Must have valid VCI comm interface. ie: this function will fail
        /// if knowing which type of beltevo interface is to be used has not been determined.
        /// It will change the VCI protocol with each call.
        /// </summary>
        /// <returns>Error.SUCCESS code if the current communication protocol is identified, an error code if not.</returns>
        /// 
        protected int InitializeEcuCommunications()
        {
            int result = Error.ERR_INIT_FAILED.Code;
            if (beltevoInterface == null || vehicleMngr == null) return result;
            beltevoInterface.IsAutoDetectProtocol = false;
            //Only allow for a small set of protocols - 1 and 2 should cover all the cars, 5 is for ELM327 detection purposes,
            // 6 & 7 are for newer vehicles
            foreach (byte protocolId in ProtocolScanOrder)
            {
                // When the scan reaches protocol 3, auto detection is switched on and the adapter
                // gets four seconds to settle. It stays on for the rest of the scan.
                if (protocolId == 3)
                {
                    beltevoInterface.IsAutoDetectProtocol = true;
                    // wait here for up to 4 seconds for protocol to be set in auto mode
                    if (beltevoInterface.InterfaceType.Equals("WiFi")) { // wifi does not handle tasking because of sockets not being thread safe. Use this keepalive method instead
                        delayWithKeepAliveMs(4000, 800); //send one loopback every 800ms
                    }
                    else {
                        Task.Delay(4000).Wait();
                    }
                }

                // The protocol write result is not checked. DetermineBusProtocol decides whether
                // this entry worked.
                beltevoInterface.WriteConfigurationParameter(ConfigurationParameters.SET_PROTOCOL, protocolId);
                result = beltevoInterface.DetermineBusProtocol();
                if (result == Error.SUCCESS.Code)
                {
                    vehicleMngr.BusProtocol = beltevoInterface.GetBusProtocol();
                    // A SUCCESS with no bus protocol object is reported as
                    // ERR_INVALID_PROTOCOL_ID. The scan stops either way, and
                    // VehicleConnectSequence will not retry on that code.
                    if (vehicleMngr.BusProtocol != null)
                        break;
                    else
                        result = Error.ERR_INVALID_PROTOCOL_ID.Code;
                    break;
                }
                else {
                    logger.LogError(String.Format("Error initializing communications for protocol: " +
                        Beltevo.BusProtocols.GetBusProtocol(protocolId).ProtocolName));
                }
            }

            return result;
        }

        public virtual int SetSupportedOBDPids()
        {
            int result = Error.SUCCESS.Code;
            //form the primary ecu which is ECU1
            Ecu obdRoot = new Ecu(0);
            obdRoot.EcuName = "ObdEcu";
            obdRoot.EcuId = DiagProtocolJ1979.GetObdEcuId(vehicleMngr.BusProtocol.Protocol);
            //Get supported pids - value between 0 and 160(0xa0)
            if (obdRoot.EcuId == 0) return result;
            obdRoot.ReqHeader = DiagProtocolJ1979.J1979ReqHeaders[vehicleMngr.BusProtocol.Protocol];
            obdRoot.RespHeaderFilter = null;

            LearnSupportedObdPids(obdRoot);

            //set some configuration parameters that are recommended/needed before reading obd parameters
            setObdConfigurationParameters(obdRoot);

            //Get the list of supported parameters
            //Populate ecu params //Compare the results against the comandslist and already supported list
            learnSupportedObdParameters(obdRoot);
            //Detect which ECU's are on the bus.
            vehicleMngr.ObdEcu = obdRoot;
            vehicleMngr.ActiveEcu = obdRoot;
            // This must follow the assignment of ObdEcu, because learnEmissionsEcus switches back
            // to vehicleMngr.ObdEcu when it finishes.
            learnEmissionsEcus(); //Loads up emissions ECUs along with their supported OBD2PIDs and other DIDs for mode1 and mode2

            //Get the ecu that holds most of the supported PIDS for this part
            int maxSupportedParams = 0;
            //A regular ODB2 protocol may not return any addtional modules, here we need to check if we have found at least one ecu that is not master ECU.
            if(vehicleMngr.EcuList.Count > 0)
                maxSupportedParams = vehicleMngr.EcuList
                    .Select(ecu => ecu.SupportedParametersList)
                    .Where(parameterList => parameterList != null)
                    .Max(parameterList => parameterList.Count);
            // If no extra ECU reported any parameters, the root ECU supplies sensors. Otherwise
            // the first ECU holding the largest parameter list is used.
            if (maxSupportedParams == 0)
                vehicleMngr.SensorsEcu = obdRoot;
            else
                vehicleMngr.SensorsEcu = vehicleMngr.EcuList.Find(ecu => ecu.SupportedParametersList.Count == maxSupportedParams);

            // don't reconfigure the new timeout if it is already set
            // reduce the timeout to speed-up communication. Usually, 100 supported pids will require 100 commands and responses.
            // Each command/response will take 1 sec to time out.  We want to reduce that to 0.5 sec
            if (EcuTimeoutMs == 0 && !IsCanProtocol)
            {
                //Default timeout in VC1000 is 2s, so by default ELM vs. VC1000 should have the same timing.
                //VC1000 can also keep 185 supported pids, so we'll use 500ms
                if (obdRoot.SupportedPidsList.Count > 10)
                    EcuTimeoutMs = 500;
                else
                    //VC1000 ignores 20ms intervals when configuring the tiemout, so we'll add an additional 20ms.
                    EcuTimeoutMs = 1020;
            }
            // This runs even when the timeout is 0, so a CAN bus with no configured timeout writes
            // 0.
            beltevoInterface.WriteConfigurationParameter(ConfigurationParameters.TIMEOUT_MS, EcuTimeoutMs);

            return result;
        }

        protected int LearnSupportedObdPids(Ecu ecu)
        {
            int result = Error.ERR_FAILED.Code;
            //Get the list of supported pids
            if (vehicleMngr == null || vehicleMngr.BusProtocol == null)
                return result;

            ecu.SupportedPidsList = new List<short>();
            // Each frame asks for one "supported PIDs" bitmap covering PIDS_PER_FRAME PIDs. Frame
            // 0 requests PID 0x00, and its last bit, maxPid 0x20, tells whether the next frame
            // exists.
            for (byte frame = 0; frame < ObdParameters.MAX_PIDS; frame += ObdParameters.PIDS_PER_FRAME)
            {
                short minPid = frame;
                short maxPid = (short)(frame + ObdParameters.PIDS_PER_FRAME);
                ObdCommand supportedPidsCmd = new ObdCommand(ObdParameters.OBD_CMD_MODE_01, minPid, this.IsCanProtocol, null, logger);
                result = executeCommand(supportedPidsCmd);
                // An early return leaves SupportedPidsList holding only the frames read before the
                // failure.
                if (result != Error.SUCCESS.Code)
                    return result;
                if (supportedPidsCmd.CmdResult != null)
                {
                    ecu.SupportedPidsList.AddRange((List<Int16>)supportedPidsCmd.CmdResult);
                    //The 20,40,60,80,...,E0 pid will either be contained in the list, or not. If support for maxPid is not indicated, then no higher level pids are supported, after removing the value.
                    if (!ecu.SupportedPidsList.Contains(maxPid)) break;
                    ecu.SupportedPidsList.Remove(maxPid);
                }
            }
            logger.LogInfo(string.Format("Supported Obd PIDs for ecu 0x{0:x2}:", ecu.EcuId));
            foreach (Int16 pid in ecu.SupportedPidsList)
                logger.LogInfo(pid.ToString());

            if (ecu.EcuName.Equals("ObdEcu"))
            {
                if (ecu.SupportedPidsList.Contains(ObdParameters.PID_0x41))
                    vehicleMngr.ObdPid41Supported = true;
                //if pid 21 or 31 are supported, we'll use these commands to read trouble codes (dtcs)
                //We do not support readining permanent dtcs.
                if (ecu.SupportedPidsList.Contains(ObdParameters.PID_0x21) || ecu.SupportedPidsList.Contains(ObdParameters.PID_0x30))
                {
                    vehicleMngr.ObdDtcParams = new List<Command>();
                    //Only add supported DTC PIDs
                    if (ecu.SupportedPidsList.Contains(ObdParameters.PID_0x30))
                    {
                        logger.LogInfo(string.Format("DTC Pid 0x30 supported for ecu: 0x{0:x2}", ecu.EcuId));
                        vehicleMngr.ObdDtcParams.Add(new ObdCommand(ObdParameters.OBD_CMD_MODE_01, ObdParameters.PID_0x30, this.IsCanProtocol));
                    }
                    if (ecu.SupportedPidsList.Contains(ObdParameters.PID_0x21))
                    {
                        logger.LogInfo(string.Format("DTC Pid 0x21 supported for ecu: 0x{0:x2}",ecu.EcuId));
                        vehicleMngr.ObdDtcParams.Add(new ObdCommand(ObdParameters.OBD_CMD_MODE_01, ObdParameters.PID_0x21, this.IsCanProtocol));
                    }
                } else vehicleMngr.ObdDtcParams = null;
            }

            return result;
        }


        protected int setObdConfigurationParameters(Ecu ecu)
        {
            int result = Error.ERR_FAILED.Code;
            if (vehicleMngr == null || vehicleMngr.BusProtocol == null)
                return result;

            ObdCommand.ClearExternalTestEquipmentConfigurationParameters();
            ObdParameters.O2SensorLocationPid = 0;

            if (ecu.SupportedPidsList.Contains(ObdParameters.PID_0x13))
            {
                ObdCommand locateO2Pids = new ObdCommand(ObdParameters.OBD_CMD_MODE_01, ObdParameters.PID_0x13, this.IsCanProtocol);
                ObdParameters.O2SensorLocationPid = ObdParameters.PID_0x13;
                result = executeCommand(locateO2Pids);
            }
            else if (ecu.SupportedPidsList.Contains(ObdParameters.PID_0x1D))
            {
                ObdCommand locateO2Pids = new ObdCommand(ObdParameters.OBD_CMD_MODE_01, ObdParameters.PID_0x1D, this.IsCanProtocol);
                ObdParameters.O2SensorLocationPid = ObdParameters.PID_0x1D;
                result = executeCommand(locateO2Pids);
            }

            // set breakPoint Test Values Above And Below
            if (ecu.SupportedPidsList.Contains(ObdParameters.PID_0x4F))
            {
                ObdCommand cmd = new ObdCommand(ObdParameters.OBD_CMD_MODE_01, ObdParameters.PID_0x4F, this.IsCanProtocol);
                result = executeCommand(cmd);
            }

            // set breakPoint Test Values When In External Test Mode
            if (ecu.SupportedPidsList.Contains(ObdParameters.PID_0x50))
            {
                ObdCommand cmd = new ObdCommand(ObdParameters.OBD_CMD_MODE_01, ObdParameters.PID_0x50, this.IsCanProtocol);
                result = executeCommand(cmd);
            }

            return result;
        }

        protected int learnSupportedObdParameters(Ecu ecu)
        {
            int result = Error.ERR_FAILED.Code;
            if (vehicleMngr == null || vehicleMngr.BusProtocol == null)
                return result;

            ecu.SupportedParametersList = new List<VehicleParameter>();
            foreach (Int16 pid in ecu.SupportedPidsList)
            {
                ObdParameters.AddSupportedParametersForPid(pid, ecu.SupportedParametersList);
            }

            return result;
        }


        protected List<VehicleParameter> getSupportedObdParameters(byte mode, byte frameNum = 0)
        {
            int result = Error.ERR_FAILED.Code;
            List<VehicleParameter> ecuParameterList = new List<VehicleParameter>();
            //Get the list of supported pids
            List<short> ecuPidList = getSupportedObdPids(mode, frameNum);

            if (ecuPidList.Count == 0)
                return ecuParameterList;
           
            //Populate ecu params
            foreach (Int16 pid in ecuPidList)
            {
                ObdParameters.AddSupportedParametersForPid(pid, ecuParameterList);
            }
            
            return ecuParameterList;
        }

        protected List<Int16> getSupportedObdPids(byte mode, byte frameNum = 0)
        {
            int result = Error.ERR_FAILED.Code;
            //Get the list of supported pids
            List<Int16> obdPids = new List<Int16>();
            if (vehicleMngr == null)
                return obdPids;
            //read the supported pids from the vehicle
            for (byte frame = 0; frame < ObdParameters.MAX_PIDS; frame += ObdParameters.PIDS_PER_FRAME)
            {
                short minPid = frame;
                short maxPid = (short)(frame + ObdParameters.PIDS_PER_FRAME);
                ObdCommand supportedPidsCmd = null;
                if (mode == ObdParameters.OBD_CMD_MODE_01)
                {
                    supportedPidsCmd = new ObdCommand(ObdParameters.OBD_CMD_MODE_01, minPid, this.IsCanProtocol);
                }
                else if (mode == ObdParameters.OBD_CMD_MODE_02)
                {
                    supportedPidsCmd = new ObdCommand(ObdParameters.OBD_CMD_MODE_02, minPid, this.IsCanProtocol, frameNum);
                }
                result = executeCommand(supportedPidsCmd);
                if (result != Error.SUCCESS.Code)
                    break;
                if (supportedPidsCmd.CmdResult != null)
                {
                    obdPids.AddRange((List<Int16>)supportedPidsCmd.CmdResult);
                    //The 20,40,60,80,...,E0 pid will either be contained in the list, or not. If support for maxPid is not indicated, then no higher level pids are supported, after removing the value.
                    if (!obdPids.Contains(maxPid)) break;
                    obdPids.Remove(maxPid);
                }
            }
            return obdPids;
        }


        public virtual int UpdateVehicleParameters()
        {
            int result = Error.ERR_FAILED.Code;
            if (vehicleMngr == null)
            {
                result = Error.ERR_RESOURCE_NOT_AVAILABLE.Code;
                return result;
            }
            if (vehicleMngr.CommStatus == VehicleCommStatus.NO_COMM_VCI)
            {
                result = Error.ERR_DEVICE_NOT_CONNECTED.Code;
                return result;
            }
            // The root ECU is selected before the lock is tried, so the filter changes even when
            // the update itself is skipped.
            if (!vehicleMngr.ActiveEcu.EcuName.Equals("ObdEcu"))
                    switchActiveEcu(vehicleMngr.ObdEcu);

            // Only update vehicle parameters if no one else is in the middle of sending commands
            if (Monitor.TryEnter(beltevoLock))
            {
                logger.LogInfo("Update vehicle params has beltevoLock");
                try
                {
                    // Update active and pending DTCs, monitor status and MIL status - do not Read out freeze frame data or pid
                    result = updateEmissionsMonitorsAndMil();
                    if (result == Error.SUCCESS.Code)
                    {
                        result = updateTroubleCodes();
                        if (result == Error.SUCCESS.Code)
                        {
                            // Read out freeze frame data only if there is active DTCs
                            if (vehicleMngr.ObdEcu.FreezeFrameData.Count == 0 && isFreezeFrameDataPresent(0))
                                readObdFreezeFrameData(0);
                        }
                    }
                }
                finally
                {
                    logger.LogInfo("Update vehicle params has released beltevoLock");
                    Monitor.Exit(beltevoLock);
                }
            }
            else
            {
                result = Error.ERR_RESOURCE_NOT_AVAILABLE.Code;
            }
            return result;
        }

        //this function only switches the beltevo mode to updating vehicle parameters.
        public int StartUpdateVehicleParameters()
        {
            int result = Error.ERR_FAILED.Code;
            beltevoMode = BelteVoMode.UpdateVehicleParameters;
            return result;
        }

        public virtual int GetNumberOfFreezeFrame()
        {
            //SAEJ1850 only supports up to 5 freeze frames. 
            //You can use Mode 02 PID 02 to get the list of freeze frames
            //We are only supporting 1 freeze frame.
            int numFrames = 0;
            // The loop runs once, so the result is only 0 or 1.
            for (int i = 0; i < 1; i++)
                if (IsFreezeFrameDataPresent(i)) numFrames++;
            return numFrames;
        }

        public virtual bool IsFreezeFrameDataPresent(int frameNum)
        {
            bool present = false;
            // This reads only the cached list. Unlike isFreezeFrameDataPresent, it sends nothing
            // to the vehicle.
            if (vehicleMngr != null && vehicleMngr.ObdEcu.FreezeFrameData.Count > 0 && frameNum == 0)
                present = true;
            return present;
        }

        protected bool isFreezeFrameDataPresent(int frameNum)
        {
            //SAEJ1850 only supports up to 5 freeze frames. 
            //You can use Mode 02 PID 02 to get the list of freeze frames
            //We are only supporting 1 freeze frame.
            bool present = false;
            // Only frame 0 is ever queried. Higher frame numbers always return false.
            if (frameNum < 1)
            {
                string ffDtc = GetFreezeFrameFailureRecordDTC_Num(frameNum);
                // A null record or "P0000" means no stored frame.
                if (ffDtc != null && !ffDtc.Equals("P0000"))
                    present = true;
            }
            return present;
        }

        protected string GetFreezeFrameFailureRecordDTC_Num(int frameNum)
        {
            int result = Error.ERR_FAILED.Code;
            //this command will generate failure if there is no data
            ObdCommand cmdFreezeFrameDtc = null;
            String strResult = null;
            cmdFreezeFrameDtc = new ObdCommand(ObdParameters.OBD_CMD_MODE_02, (short)2, this.IsCanProtocol, (byte)frameNum);
            try
            {
                result = executeCommand(cmdFreezeFrameDtc);
                if (result == Error.SUCCESS.Code)
                {
                    strResult = (string)cmdFreezeFrameDtc.VehParameter.ParameterData;
                }
                else
                    FFRead = true;
            }
            catch (NoRespEcu) { logger.LogInfo("No Freeze Frame info for frame " + frameNum.ToString()); }
            return strResult;
        }

        protected int readObdFreezeFrameData(int frameNum)
        {
            int result = Error.ERR_FAILED.Code;
            //returns the supported obd2 pids in mode2
            List<VehicleParameter> ecuParameterList = getSupportedObdParameters(ObdParameters.OBD_CMD_MODE_02, (byte)frameNum);
            if (ecuParameterList.Count == 0)
            {
                result = Error.SUCCESS.Code; FFRead = true;
                return result;
            }

            List<VehicleParameter> nonSupportedParams = new List<VehicleParameter>();
            foreach (VehicleParameter param in ecuParameterList)
            {
                param.IsImperialUnits = true;
                result = executeCommand(new ObdCommand(ObdParameters.OBD_CMD_MODE_02, param, this.IsCanProtocol, (byte)frameNum));
                // DID 2 holds the failure record DTC and is kept even when its read fails. Other
                // failing parameters are marked "N/A" and then dropped.
                if (result != Error.SUCCESS.Code && param.DidNumber != 2)
                {
                    param.ParameterData = "N/A";
                    nonSupportedParams.Add(param);
                }
            }
            foreach (VehicleParameter param in nonSupportedParams)
                ecuParameterList.Remove(param);


            // The list is swapped in whole under diagObjectLock, so ReadObdFreezeFrameData never
            // sees a partly built list.
            lock (diagObjectLock)
            {
                vehicleMngr.ObdEcu.FreezeFrameData = ecuParameterList;
                FFRead = true;
            }
            return result;
        }

        public virtual string ReadObdFreezeFrameData(int frameNum)
        {
            string resultString = "No Data";
            if (!IsFreezeFrameDataPresent(frameNum))
                return resultString;

            List<Dictionary<String, Object>> resultList = new List<Dictionary<string, object>>();

            lock (diagObjectLock)
            {
                //First pull out the failure record DTC:
                foreach (VehicleParameter param in vehicleMngr.ObdEcu.FreezeFrameData)
                {
                    if (param.DidNumber == 2)
                    {
                        string val = (string)param.ParameterData;
                        var params1 = new Dictionary<String, Object>();
                        params1.Add("did", param.DidNumber);
                        params1.Add("parameter", param.DisplayText);
                        params1.Add("result", val);
                        // The unit "NA" is sent as an empty string.
                        params1.Add("units", ((param.Units == "NA") ? "" : param.Units));
                        params1.Add("error", Error.SUCCESS.Code);
                        resultList.Add(params1);
                    }
                }

                foreach (VehicleParameter param in vehicleMngr.ObdEcu.FreezeFrameData)
                {
                    if (param.DidNumber != 2)
                    {
                        var params1 = new Dictionary<String, Object>();
                        params1.Add("did", param.DidNumber);
                        params1.Add("parameter", param.DisplayText);
                        params1.Add("result", param.ParameterData);
                        params1.Add("units", ((param.Units == "NA") ? "" : param.Units));
                        params1.Add("error", Error.SUCCESS.Code);
                        resultList.Add(params1);
                    }
                }
            }

            return Utilities.MapListToJSON(resultList);
        }

        
        public virtual string GetTroubleCodes()
        {
            if (vehicleMngr != null)
                return returnTroubleCodesJsonResponse(vehicleMngr.ObdEcu.ActiveDtcs);
            else
                return null;
        }

        public virtual string GetPendingTroubleCodes()
        {
            if (vehicleMngr != null)
                return returnTroubleCodesJsonResponse(vehicleMngr.ObdEcu.PendingDtcs);
            else
                return null;
        }

        protected string returnTroubleCodesJsonResponse(List<string> dtcNumList)
        {
            int result = Error.ERR_FAILED.Code;
            if (vehicleMngr.CommStatus == VehicleCommStatus.COMMUNICATING)
            {
                result = Error.SUCCESS.Code;
            }
            else if (vehicleMngr.CommStatus == VehicleCommStatus.NO_COMM_VCI)
            {
                result = Error.ERR_DEVICE_NOT_CONNECTED.Code;
                // This clears the ECU's stored list itself, not a copy, so a disconnected state
                // empties the cached codes.
                dtcNumList.Clear();
            }
            else
            {
                result = Error.ERR_NO_RESP_ECU.Code;
                dtcNumList.Clear();
            }

            string dtcJsonResp;
            lock (diagObjectLock)
            {
                dtcJsonResp = J2012_Dtc.FormatJsonResponse(result, dtcNumList, vehicleMngr.ObdDtcParams, null);
            }
            return dtcJsonResp;
        }

        /// <summary>
        /// This function only updates the fields that are to be used/sent over to the HMI
        /// </summary>
        /// <returns></returns>
        protected int updateTroubleCodes()
        {
            int result = Error.ERR_FAILED.Code;
            //refresh the list, but this function does not refresh the commands - only the results.
            if (vehicleMngr.ObdDtcParams != null)
            {
                List<Command> dtcList = new List<Command>();
                foreach (Command cmd in vehicleMngr.ObdDtcParams)
                {
                    // Fresh commands are built from the stored mode and DID so that the previous
                    // results stay in place until every read succeeds.
                    ObdCommand newCmd = new ObdCommand(cmd.Mode, cmd.VehParameter.DidNumber, this.IsCanProtocol, null);
                    dtcList.Add(newCmd);
                    result = executeCommand(newCmd);
                    if (result != Error.SUCCESS.Code)
                        break;
                }
                // A failing DTC PID leaves the previous ObdDtcParams unchanged.
                if (result == Error.SUCCESS.Code)
                {
                    lock (diagObjectLock)
                    {
                        vehicleMngr.ObdDtcParams = dtcList;
                    }
                }
            }

            //active dtcs
            List<string> activeDtcs;
            result = readDTCs(DtcCommand.GetObdDtcCommand(OBD_DTCS.ACTIVE_DTCS, this.IsCanProtocol), out activeDtcs);
            //pending dtcs
            List<string> pendingDtcs;
            // The two codes are combined with OR, and the lists are stored only when the combined
            // value equals SUCCESS.
            result |= readDTCs(DtcCommand.GetObdDtcCommand(OBD_DTCS.PENDING_DTCS, this.IsCanProtocol), out pendingDtcs);

            if (result == Error.SUCCESS.Code)
            {
                lock (diagObjectLock)
                {
                    vehicleMngr.ObdEcu.PendingDtcs = pendingDtcs;
                    vehicleMngr.ObdEcu.ActiveDtcs = activeDtcs;
                }
            }
            return result;
        }

        /// <summary>
        /// Function that allows you to read DTCs back from a vehicle
        /// </summary>
        /// <param name="dtcService">mode into the command that specifies what type of codes to read - active OR = pending codes</param>
        /// <returns></returns>
        protected int readDTCs(DtcCommand dtcService, out List<string> resultTroubleCodes)
        {
            int result = Error.ERR_FAILED.Code;
            resultTroubleCodes = new List<string>();
            // Nothing is sent unless the link is COMMUNICATING, and the out list is then empty.
            if (vehicleMngr.CommStatus != VehicleCommStatus.COMMUNICATING)
                return result;

            result = executeCommand(dtcService);
            if(result == Error.SUCCESS.Code) {
                logger.LogInfo(dtcService.ToString());
                resultTroubleCodes = dtcService.GetCodes();
            }
            else
            {
                logger.LogError("Error reading trouble codes. Error" + Error.getErrorMessage(result));
            }

            return result;
        }

        public virtual int ClearTroubleCodes()
        {
            int result = Error.ERR_FAILED.Code;

            ClearCodesCommand clearDtcService = new ClearCodesCommand(ObdParameters.OBD_CMD_MODE_04, IsCanProtocol);
            if (!vehicleMngr.ActiveEcu.EcuName.Equals("ObdEcu"))
                switchActiveEcu(vehicleMngr.ObdEcu);

            // The cache is emptied under beltevoLock together with the clear request, so a
            // concurrent update cannot read freeze frame data in between, and under
            // diagObjectLock, which ReadObdFreezeFrameData holds while it reads the list.
            lock (beltevoLock)
            {
                //empty freeze frame data
                lock (diagObjectLock)
                    vehicleMngr.ObdEcu.FreezeFrameData.Clear();
                result = executeCommand(clearDtcService);
            }

            // No response is also followed up, because only the refreshed active codes show
            // whether the clear worked.
            if (result == Error.SUCCESS.Code || result == Error.ERR_NO_RESP_ECU.Code)
            {
                // If we are successful (or unsuccessful due to no response from first ECU), update vehicle parameters to see if anything is still active
                UpdateVehicleParameters();
                // If UpdateVehicleParameters was skipped because the lock was busy, this checks
                // the codes cached before the clear.
                if (vehicleMngr.ObdEcu.ActiveDtcs.Count > 0)
                {
                    result = Error.ERR_CODES_NOT_CLEARED.Code;
                }
                else if (vehicleMngr.CommStatus == VehicleCommStatus.COMMUNICATING)
                {
                    result = Error.SUCCESS.Code;
                }
            }
            return result;
        }

        public string GetStatusOfContinuousMonitors()
        {
            bool lockTaken = false;
            string jsonString;
            try
            {
                Monitor.Enter(diagObjectLock, ref lockTaken);
                jsonString = ContinuousEmissionsMonitors;
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(diagObjectLock);
            }
            return jsonString;
        }

        public string GetStatusOfNonContinuousMonitors()
        {
            bool lockTaken = false;
            string jsonString;
            try
            {
                Monitor.Enter(diagObjectLock, ref lockTaken);
                jsonString = NonContinuousEmissionsMonitors;
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(diagObjectLock);
            }
            return jsonString;
        }

        protected void setVehicleCommStatus(int result)
        {
            //cases to isolate -> LOSS COMM, NO COMM, COMMUNICATING
            if (result == Error.SUCCESS.Code)
            {
                vehicleMngr.CommStatus = VehicleCommStatus.COMMUNICATING;
                lossOfCommCounter = 0;
            }
            else if (result == Error.ERR_NO_RESP_ECU.Code ||
                        result == Error.ERR_INVALID_RESPONSE.Code ||
                        result == Error.ERR_FAILED.Code )
                
            {
                //ignore loss of communication with VCI at this level, it's handled at a lower level of the call sequence
                if (vehicleMngr.CommStatus == VehicleCommStatus.COMMUNICATING)
                {
                    // The post-increment tests the old value, so the counter reaches 10 after ten
                    // failures while COMMUNICATING and the eleventh consecutive failure switches
                    // to LOSS_COMM. Any success or unlisted code resets the count to 0.
                    if (lossOfCommCounter++ >= 10)
                        vehicleMngr.CommStatus = VehicleCommStatus.LOSS_COMM;
                }
                else if (vehicleMngr.CommStatus == VehicleCommStatus.LOSS_COMM) //the loss comm shouldn't ever change to no_comm, in case the ecu disappeared we need to set the "lost comm" flag
                    vehicleMngr.CommStatus = VehicleCommStatus.LOSS_COMM;
                else
                    vehicleMngr.CommStatus = VehicleCommStatus.NO_COMM;
            }
            else if (    result == Error.ERR_DEVICE_IN_USE.Code ||
                    result == Error.ERR_DEVICE_NOT_CONNECTED.Code )
            {
                vehicleMngr.CommStatus = VehicleCommStatus.NO_COMM_VCI;
            }
            else 
            {
                vehicleMngr.CommStatus = VehicleCommStatus.COMMUNICATING;
                lossOfCommCounter = 0;
            }
            
        }

        /// <summary>
        /// Initializes the non-continuous and continuous emissions monitors lists with their names and "NA" values
        /// </summary>
        protected virtual void getEmissionsMonitorsNames()
        {
            List<Dictionary<string, string>> monitorList = new List<Dictionary<string, string>>();
            //Get 7 Non-Continuous Monitors
            Dictionary<string, string> monitor = new Dictionary<string, string>();
            monitor.Add("name", ObdEmissionMonitor.O2_SENSOR);
            monitor.Add("value", "NA");
            monitorList.Add(monitor);
            monitor = new Dictionary<string, string>();
            monitor.Add("name", ObdEmissionMonitor.O2_SENSOR_HEATER);
            monitor.Add("value", "NA");
            monitorList.Add(monitor);
            monitor = new Dictionary<string, string>();
            monitor.Add("name", ObdEmissionMonitor.CATALYST);
            monitor.Add("value", "NA");
            monitorList.Add(monitor);
            monitor = new Dictionary<string, string>();
            monitor.Add("name", ObdEmissionMonitor.EGR_SPARK);
            monitor.Add("value", "NA");
            monitorList.Add(monitor);
            monitor = new Dictionary<string, string>();
            monitor.Add("name", ObdEmissionMonitor.EVAP_SYSTEM);
            monitor.Add("value", "NA");
            monitorList.Add(monitor);
            monitor = new Dictionary<string, string>();
            monitor.Add("name", ObdEmissionMonitor.HEATED_CATALYST);
            monitor.Add("value", "NA");
            monitorList.Add(monitor);
            monitor = new Dictionary<string, string>();
            monitor.Add("name", ObdEmissionMonitor.SECONDARY_AIR);
            monitor.Add("value", "NA");
            monitorList.Add(monitor);
            NonContinuousEmissionsMonitors = Util.Utilities.ObjectToJsonWithException(monitorList);

            //clean
            monitorList.Clear();
            //Get 3 Continuous Monitors
            monitor = new Dictionary<string, string>();
            monitor.Add("name", ObdEmissionMonitor.MISFIRE);
            monitor.Add("value", "NA");
            monitorList.Add(monitor);
            monitor = new Dictionary<string, string>();
            monitor.Add("name", ObdEmissionMonitor.FUEL_SYSTEM);
            monitor.Add("value", "NA");
            monitorList.Add(monitor);
            monitor = new Dictionary<string, string>();
            monitor.Add("name", ObdEmissionMonitor.COMPONENTS);
            monitor.Add("value", "NA");
            monitorList.Add(monitor);
            ContinuousEmissionsMonitors = Util.Utilities.ObjectToJsonWithException(monitorList);
        }

        //not supporting J1939 protocol
        protected int updateEmissionsMonitorsAndMil()
        {
            int result = Error.ERR_FAILED.Code;
            MonitorStatusSinceDtcClearedCmd monitorsCmd = new MonitorStatusSinceDtcClearedCmd(IsCanProtocol);
            result = executeCommand(monitorsCmd);
            if (result != Error.SUCCESS.Code)
                return result;
            if (vehicleMngr.ObdPid41Supported)
            {
                ObdCommand diagCmd = new ObdCommand(1, 0x41, IsCanProtocol);
                result = executeCommand(diagCmd);
                // Disabled monitors are checked only if PID 0x41 was read. A failure here also
                // keeps the new monitor status from being stored.
                if (result == Error.SUCCESS.Code) //check for disabled monitors only if 41 pid is supproted
                    monitorsCmd.CheckForDisabledMonitorStatus(diagCmd);
            }

            if (result == Error.SUCCESS.Code)
            {
                lock (diagObjectLock)
                {
                    // The command object and both JSON strings are replaced together under
                    // diagObjectLock, so readers never mix old and new monitor data.
                    vehicleMngr.ObdMonitorStatusCmd = monitorsCmd;
                    NonContinuousEmissionsMonitors = monitorsCmd.GetNonContinuousEmissionsMonitorsJsonResult();
                    ContinuousEmissionsMonitors = monitorsCmd.GetContinuousEmissionsMonitorsJsonResult();
                }
            }
            return result;
        }


        public virtual int executeCommands(DataList dataList)
        {
            int result = Error.ERR_FAILED.Code;
            bool cyclingAllCommands = true;
            DateTime startime, endTime;
            int numCommandsRead = 0;

            // An empty or null list returns 0 reads. The error is recorded only when a list object
            // exists.
            if (dataList == null || dataList.Commands.Count == 0)
            {
                if (dataList != null)
                    dataList.Results.Error = Error.ERR_INVALID_PARAMETERS.Code.ToString();
                return numCommandsRead;
            }
            if (vehicleMngr == null || vehicleMngr.CommStatus == VehicleCommStatus.NO_COMM_VCI)
            {
                dataList.Results.Error = Error.ERR_DEVICE_NOT_CONNECTED.Code.ToString();
                return numCommandsRead;
            }

            startime = DateTime.Now;
            while (cyclingAllCommands)
            {
                result = executeCommand(dataList.Commands[dataList.CurrentIndex]);
                numCommandsRead++;
                if (result == Error.SUCCESS.Code && dataList.Commands[dataList.CurrentIndex].CmdResult != null)
                    dataList.Results.UpdateResults(new VehicleParameterResult(dataList.Commands[dataList.CurrentIndex].VehParameter.DidNumber, 
                        dataList.Commands[dataList.CurrentIndex].CmdResult, result));
                else
                {
                    // An adapter disconnect stops the pass at once without recording a
                    // per-parameter error.
                    if (result == Error.ERR_DEVICE_NOT_CONNECTED.Code) break;
                    if (result == Error.ERR_NO_RESP_ECU.Code || result == Error.ERR_INVALID_RESPONSE.Code)
                    {
                        dataList.Results.UpdateError(new VehicleParameterResult(dataList.Commands[dataList.CurrentIndex].VehParameter.DidNumber, "No Data", result));
                        // After a no-response error, a status of LOSS_COMM or NO_COMM stops the
                        // pass, since further commands would also time out.
                        if (vehicleMngr.CommStatus == VehicleCommStatus.LOSS_COMM)
                            break;
                        else if (vehicleMngr.CommStatus == VehicleCommStatus.NO_COMM)
                            break;
                    }
                    else if (result == Error.ERR_NEG_RESP.Code || result == Error.ERR_NEG_RESP_CONDITIONS.Code)
                        dataList.Results.UpdateError(new VehicleParameterResult(dataList.Commands[dataList.CurrentIndex].VehParameter.DidNumber, "Neg Resp", result));
                    else
                        dataList.Results.UpdateError(new VehicleParameterResult(dataList.Commands[dataList.CurrentIndex].VehParameter.DidNumber, "No Data", Error.ERR_FAILED.Code));
                }
                // CurrentIndex is kept on the DataList, so the next call resumes where this one
                // stopped. For example, with 4 commands and a break after index 2, the next call
                // starts at 3 and wraps to 0.
                if (++dataList.CurrentIndex == dataList.Commands.Count)
                    dataList.CurrentIndex = 0;
                // One full pass ends the call even when some commands failed, because failures
                // also count as reads.
                if (numCommandsRead == dataList.Commands.Count)  //have we reveived data for all the commands?
                    break;
                if (numCommandsRead > 0)
                {
                    TimeSpan diffTime = DateTime.Now - startime;     //Otherwise lets see if we should exit anyway
                    // The time budget is checked only after each command, so one slow command can
                    // overrun UpdateTimeInterval. With the initial 20000 ms from
                    // StartExecuteCommands, the first pass is almost always ended by the count
                    // check instead.
                    if (diffTime.TotalMilliseconds > dataList.UpdateTimeInterval)
                        break;
                }
            }
            // The overall error follows the link status, not the last command, so a mix of
            // failures still reports SUCCESS while COMMUNICATING.
            if (vehicleMngr.CommStatus == VehicleCommStatus.COMMUNICATING)
                dataList.Results.Error = Error.SUCCESS.Code.ToString();
            else if (vehicleMngr.CommStatus == VehicleCommStatus.NO_COMM_VCI)
                dataList.Results.Error = Error.ERR_DEVICE_NOT_CONNECTED.Code.ToString();
            else //try not to return NoData when the commStatus is other then communicating (i.e. talking, loss of comm, etc) -- this will cause race conditions
                dataList.Results.Error = Error.ERR_NO_RESP_ECU.Code.ToString();

            //For debugging purposes
            endTime = DateTime.Now;
            logger.LogInfo(String.Format("Time to read {0} pids: {1}", numCommandsRead, (endTime - startime).Milliseconds));
            return numCommandsRead;
        }


        /// <summary>
        /// Execute the specified command.
        /// </summary>
        /// <param name="command">Command to execute</param>
        public virtual int executeCommand(Command command)
        {
            int result = Error.ERR_FAILED.Code;
            string desc = "Err Failed";
            if (command == null)
                return result;
            // Replies from a previous run of the same command object are dropped so that the parse
            // sees only this exchange.
            command.RespMsgs.Clear();
            try
            {
                beltevoInterface.WriteBeltevoMsg(command.Request, command.NumExpectedResponses);
                beltevoInterface.ReadBeltevoMsgs(command.RespMsgs, null);
                //remove the first 2 bytes of a response 
                //CMD         Response
                //0105        4105xx
                //remove only first byte for J1939
                if (beltevoInterface.ShowHeader)
                    for (int loop = 0; loop < command.RespMsgs.Count; loop++)
                        command.RespMsgs[loop] = new BELTEVO_Msg(DiagProtocolJ1979.RemoveHeader(vehicleMngr.BusProtocol.Protocol, command.RespMsgs[loop].MsgData), 0);
                result = command.ParseResult();
            }
            catch (LossCommVCI e)
            {
                desc = command.Request.MsgDataString + " Error: " + e.Message;
                result = Error.ERR_DEVICE_NOT_CONNECTED.Code;
            }
            catch (NoRespEcu)
            {
                //Parses to specific error if needed
                result = command.ParseResult();
            }
            catch (CanError e)
            {
                desc = command.Request.MsgDataString + " Error: " + e.Message;
                result = Error.ERR_INVALID_RESPONSE.Code;
            }
            catch (InvalidEcuResponseError e)
            {
                desc = command.Request.MsgDataString + " Error: " + e.Message;
                result = Error.ERR_INVALID_RESPONSE.Code;
                //when invalid ecu response is received from VCI this can also be fault due to bytes that were left unread in the rx buffer
                //clear the rx buffer
                beltevoInterface.WriteConfigurationParameter(ConfigurationParameters.CLEAR_RX_BUFFER, null);
                beltevoInterface.WriteConfigurationParameter(ConfigurationParameters.CLEAR_TX_BUFFER, null);
            }
            catch (BeltevoException e)
            {
                desc = command.Request.MsgDataString + " Error: " + e.Message;
                result = Error.ERR_FAILED.Code;
            }
            catch (IndexOutOfRangeException)
            {
                result = Error.ERR_VALUE_OUT_OF_RANGE.Code;
            }
            catch (Exception e)
            {
                desc = " Error: " + e.Message;
                result = Error.ERR_FAILED.Code;
            }
            finally
            {
                //analize the result to check for loss of communication, no response, success, etc..
                if (result != Error.SUCCESS.Code)
                    logger.LogError("Error executing command: " + desc);
                // Every command outcome, success or error, updates the link status and the loss
                // counter.
                setVehicleCommStatus(result);
            }
            return result;
        }

        public void ExecuteBeltevo(CancellationToken beltevoCancellationToken)
        {
            int result = Error.ERR_FAILED.Code;
            // The loop ends on cancellation or as soon as the status leaves COMMUNICATING. It must
            // be restarted through StopBeltevo and StartBeltevo.
            while (!beltevoCancellationToken.IsCancellationRequested && vehicleMngr.CommStatus == VehicleCommStatus.COMMUNICATING)
            {
                if (beltevoMode == BelteVoMode.UpdateVehicleParameters)
                {
                    // UpdateVehicleParameters takes the lock itself, so it is not locked here. The
                    // 2.5 s pause sets the refresh rate.
                    UpdateVehicleParameters(); //this function locks beltevo if it can
                    Task.Delay(2500).Wait();
                }
                else if (beltevoMode == BelteVoMode.ExecuteCommands)
                {
                    string results = null;
                    lock (beltevoLock)
                    {
                        // currentDataList must already be set by StartExecuteCommands before the
                        // mode becomes ExecuteCommands.
                        executeCommands(currentDataList);
                    }
                    lock (dataListLock)
                    {
                        // The interval is shortened only after the first pass, to 175 ms on CAN
                        // and 250 ms otherwise. Later calls may then return after a partial pass
                        // and continue on the next loop.
                        currentDataList.UpdateTimeInterval = IsCanProtocol ? 175 : 250;
                        results = currentDataList.Results.ToString();
                        logger.LogInfo("BELTEVO Results: " + results);
                    }
                }
            }
        }

        public int StartExecuteCommands(List<Int16> paramList)
        {
            int result = Error.ERR_FAILED.Code;
            List<Command> commandList = GetCommandsForDataList(paramList);
            lock (dataListLock)
            {
                // A new DataList replaces the old one, so polling restarts at index 0 with the
                // 20000 ms interval.
                currentDataList = new DataList(commandList, 20000);
            }
            beltevoMode = BelteVoMode.ExecuteCommands;
            return result;
        }

        public virtual List<Command> GetCommandsForDataList(List<Int16> paramList)
        {
            List<Command> commandList = new List<Command>();
            // Live data is read from the sensors ECU, so the filter is switched to it before the
            // commands are built.
            if (!vehicleMngr.ActiveEcu.EcuName.Equals(vehicleMngr.SensorsEcu.EcuName))
                switchActiveEcu(vehicleMngr.SensorsEcu);
            foreach (Int16 did in paramList)
            {
                commandList.Add(new ObdCommand(ObdParameters.OBD_CMD_MODE_01, did, vehicleMngr.BusProtocol.IsCAN));
            }
            return commandList;
        }


        public virtual bool IsSparkIgnitionType()
        {
            if (vehicleMngr == null)
                return true;
            return vehicleMngr.ObdMonitorStatusCmd.IsSparkIgnitionType;
        }
        public virtual bool IsMilActive()
        {
            if (vehicleMngr == null)
                return false;
            return vehicleMngr.ObdMonitorStatusCmd.IsMilActive;
        }

        protected string getVIN()
        {
            int result = Error.ERR_FAILED.Code;
            ObdCommand vinCmd = new ObdCommand(ObdParameters.OBD_CMD_MODE_09,
                ObdParameters.OBD_CMD_VEH_IDENTIFICATION_PID, false);
            result = executeCommand(vinCmd);
            if (result != Error.SUCCESS.Code || vinCmd.CmdResult == null)
            {
                // A failed read returns an empty string, never null, so the connect sequence still
                // reports SUCCESS.
                vinCmd.CmdResult = "";
                //sometimes this command takes a hit on the timeout, so lets wait a little and clear the RX buffer
                delayWithKeepAliveMs(1000, 500);
                beltevoInterface.WriteConfigurationParameter(ConfigurationParameters.CLEAR_RX_BUFFER, null);
            }
            return (string)vinCmd.CmdResult;
        }

        //Some vehicles initially cause communication problems when reading VIN by returning all ffff.  VIN can be set when all ffff is returned.
        public virtual string FilterVIN(string vin)
        {
            // One specific returned VIN is replaced by another fixed VIN. A VIN made only of 0xFF
            // characters becomes empty. The input must not be null because Equals is called on it.
            if (vin.Equals("1G1JC5444R7252367"))
            {
                vin = "1G1ZD5E07CF000000";
            }
            if (vin.Equals("ÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿ") || Array.TrueForAll(vin.ToCharArray(), e => e == 0xff))
            {
                vin = "";
            }
            return vin;
        }

        public virtual int Ping()
        {
            int result = Error.ERR_FAILED.Code;
            try
            {
                // A loopback write serves as the ping and waits for any command in progress.
                lock (beltevoLock)
                {
                    result = beltevoInterface.WriteConfigurationParameter(ConfigurationParameters.LOOPBACK, On_Off.Off);
                }
            }
            catch (Exception e)
            {
                if (e != null)
                    logger.LogError(string.Format("Ping Error {0}", e.Message));
                else
                    logger.LogError("Unknown Error in ping");
                result = Error.ERR_FAILED.Code;
            }
            return result;
        }

        /// <summary>
        /// Detect which ECU's are present on the bus and learn their ECUIds, request and response headers, and supported pids
        /// </summary>
        /// <returns></returns>
        protected int learnEmissionsEcus()
        {
            int result = Error.ERR_FAILED.Code;
            if (vehicleMngr == null || beltevoInterface == null)
            {
                result = Error.ERR_RESOURCE_NOT_AVAILABLE.Code;
                return result;
            }
            try
            {
                lock (beltevoLock)
                {
                    //We need to read some ECU related information.
                    beltevoInterface.WriteConfigurationParameter(ConfigurationParameters.SHOW_HEADERS, On_Off.On);
                    // The raw request goes through the adapter directly instead of executeCommand,
                    // so header stripping and comm status updates do not happen for it.
                    beltevoInterface.WriteBeltevoMsg(new BELTEVO_Msg("0100"), 0);
                    //Read the headers back - will include ObdEcu response, so we need to remove that one from the list.
                    List<BELTEVO_Msg> headerResponseList = new List<BELTEVO_Msg>();
                    beltevoInterface.ReadBeltevoMsgs(headerResponseList, null);
                    beltevoInterface.WriteConfigurationParameter(ConfigurationParameters.SHOW_HEADERS, On_Off.Off);
                    // A single reply is only the root ECU, so no extra ECUs are added. With more
                    // replies, every reply, including the root's, becomes an entry in EcuList.
                    if (headerResponseList.Count > 1)
                    {
                        foreach (BELTEVO_Msg respHeader in headerResponseList)
                        {
                            //Parse ECU Information out of the response header
                            byte ecuId = DiagProtocolJ1979.GetEcuId(vehicleMngr.BusProtocol.Protocol, respHeader.MsgData);
                            Ecu ecu = new Ecu(ecuId);
                            ecu.RespHeaderFilter = DiagProtocolJ1979.GetMessageFilter(vehicleMngr.BusProtocol.Protocol, respHeader.MsgData);
                            ecu.SetRequestHeader(DiagProtocolJ1979.GetTransmitHeaderBytesPhysical(vehicleMngr.BusProtocol.Protocol, ecu.EcuId));
                            // Each ECU must be the active filter target before its PIDs are
                            // learned, or the replies would come from whichever ECU answers first.
                            switchActiveEcu(ecu);
                            LearnSupportedObdPids(ecu);
                            learnSupportedObdParameters(ecu);
                            vehicleMngr.EcuList.Add(ecu);
                        }
                    }
                }
                result = Error.SUCCESS.Code;
            }
            catch (LossCommVCI)
            {
                result = Error.ERR_DEVICE_NOT_CONNECTED.Code;
            }
            catch (NoRespEcu)
            {
                result = Error.ERR_NO_RESP_ECU.Code;
            }
            catch (Exception)
            {
                result = Error.ERR_FAILED.Code;
            }

            //restore the paramId filter back to ECU1
            if (result == Error.SUCCESS.Code)
                switchActiveEcu(vehicleMngr.ObdEcu);

            return result;
        }

        /// <summary>
        /// To use a specific ECU we need to configure the filter to only show messages from the device that the response is received from.  
        /// Unfortunately the Passthru API only allows 1 filter to be defined for ISO_15765 and ISO_14230 protocol, so we can only read one
        /// ECU at a time.
        /// </summary>
        /// <param name="activeEcu"></param>
        protected void switchActiveEcu(Ecu activeEcu)
        {
            lock (beltevoLock)
            {
                logger.LogInfo("SwitchActiveEcu has beltevo lock");
                // Headers are shown only for a non-root ECU on a non-CAN bus. The root ECU and CAN
                // buses read without headers.
                On_Off showHeaders = (!activeEcu.EcuName.Equals("ObdEcu") && !IsCanProtocol) ? On_Off.On : On_Off.Off;
                int result = Error.ERR_FAILED.Code;
                int maxRetries = 0;
                vehicleMngr.ActiveEcu = activeEcu;
                // Filters are cleared first so that the root ECU, which sets none, receives
                // replies from every module.
                beltevoInterface.ClearFilters();
                //retry just in case there were any errors setting it
                while (result != Error.SUCCESS.Code && maxRetries++ < 3)
                {
                    result = beltevoInterface.WriteConfigurationParameter(ConfigurationParameters.SHOW_HEADERS, showHeaders);
                    if (result != Error.SUCCESS.Code)
                        Task.Delay(1000).Wait();
                }
                if (!activeEcu.EcuName.Equals("ObdEcu"))
                        result = beltevoInterface.SetFilter(activeEcu.RespHeaderFilter);
                logger.LogInfo("SwitchActiveEcu has released beltevo lock");
            }
        }


        /// <summary>
        /// This function is used to delay a function, but issues a loopback every 'keepAliveTime' to preserve the wifi connection.
        /// Without this - socket doesn't keep up with the traffic
        /// </summary>
        /// <param name="totalDelayTime"></param>
        /// <param name="keepAliveTime"></param>
        protected void delayWithKeepAliveMs(int totalDelayTime, int keepAliveTime)
        {
            // Integer division drops the remainder. 4000/800 gives 5 waits with 5 loopbacks, and
            // 1000/500 gives 2. A keepAliveTime larger than the total gives no delay at all.
            int nTimes = totalDelayTime / keepAliveTime;
            while (nTimes-- > 0) {
                Task.Delay(keepAliveTime).Wait();    //wait certain amount of time
                beltevoInterface.WriteConfigurationParameter(ConfigurationParameters.LOOPBACK, On_Off.Off);  //send a loopback
            }
        }

        /// <summary>
        /// Parses the list of pids under the "pids" key of the json string, which may be sent to this API or APIs in the hmi module.
        /// </summary>
        /// <param name="pids"></param>
        public List<short> GetPidListFromJsonString(string pids)
        {
            Dictionary<string, List<short>> paramDict = null;
            List<short> list = null;
            // A null input or a JSON object with no "pids" key returns null.
            if(pids != null)
                paramDict = JsonConvert.DeserializeObject<Dictionary<string, List<short>>>(pids);
            if (paramDict != null)
                paramDict.TryGetValue("pids", out list);
            return list;
        }

        public int StopBeltevo()
        {
            int result = Error.SUCCESS.Code;
            try
            {
                if (BeltevoTask != null)
                {
                    BeltevoTaskCTS.Cancel();
                    // Wait blocks until the loop notices the token. That can take a full command
                    // pass or the 2.5 s pause.
                    BeltevoTask.Wait();
                }
            }
            catch (OperationCanceledException)
            {
                logger.LogInfo("Beltevo task cancellation request received");
            }
            catch (AggregateException)
            {
                // Wait wraps a cancelled or faulted task's exception.
                logger.LogInfo("Beltevo task ended cancelled or faulted");
            }
            finally
            {
                // The token source is disposed but not nulled. A later StartBeltevo replaces it.
                if (BeltevoTaskCTS != null)
                    BeltevoTaskCTS.Dispose();
                BeltevoTask = null;
            }
            return result;
        }

        public int StartBeltevo()
        {
            int result = Error.ERR_FAILED.Code;
            // Only one polling task may exist. A second start returns ERR_DEVICE_IN_USE until
            // StopBeltevo clears BeltevoTask.
            if (BeltevoTask == null)
            {
                beltevoMode = BelteVoMode.UpdateVehicleParameters;
                BeltevoTaskCTS = new CancellationTokenSource();
                BeltevoTask = Task.Factory.StartNew(() => ExecuteBeltevo(BeltevoTaskCTS.Token), BeltevoTaskCTS.Token);
                result = Error.SUCCESS.Code;
            }
            else {
                return Error.ERR_DEVICE_IN_USE.Code;
            }
            return result;
        }

        public virtual bool VehicleCommTest()
        {
            bool testPassed = false;
            int result = Error.ERR_FAILED.Code;
            lock (beltevoLock)
            {
                result = updateEmissionsMonitorsAndMil();
            }

            if (result == Error.SUCCESS.Code)
            {
                testPassed = true;
            }
            
            return testPassed;
        }

        //Start performance test, default 105 samples
        public virtual void StartPerformanceTest()
        {
            // A running test is cancelled first, which also resets both callbacks to empty
            // delegates.
            if (_testRunning) { StopPerformanceTest(); }
            _testRunning = true;
            // Each run keeps its own token source, so a later run is not stopped by this one.
            CancellationTokenSource cancel = _performanceCancel = new CancellationTokenSource();
            _performanceTest = new Task(() =>
            {
                double runningAverage = 0;
                int validSamples = 0;
                for (int i = 0; i < _testSampleSize; i++)
                {
                    if (cancel.Token.IsCancellationRequested) break;
                    DateTime start = DateTime.Now;
                    TestSensorEngineRPM(); //for testing performance
                    double currentVal = DateTime.Now.Subtract(start).TotalMilliseconds;
                    if (++validSamples > 5)
                    {
                        // This is an incremental mean over the n = validSamples - 5 samples
                        // averaged so far. For example, an average of 100 over six samples and a
                        // new sample of 130 give 100*6/7 + 130/7 ≈ 104.3. The first five samples
                        // only bump the counter and raise no callback.
                        int n = validSamples - 5;
                        runningAverage = runningAverage * (n - 1) / n + (currentVal) / n;
                        performanceCallback(this, runningAverage);
                    }
                    Task.Delay(50).Wait();
                }
                // A stopped run ends here; its stop already cleared the callbacks.
                if (cancel.Token.IsCancellationRequested) return;
                finishedCallback(this, new EventArgs());
                // Stopping at the end clears the callbacks, so handlers must be attached again
                // before every run.
                StopPerformanceTest();
            }, _performanceCancel.Token);
            Task.Delay(2000);
            _performanceTest.Start();
        }

        public virtual void StopPerformanceTest()
        {
            _testRunning = false;
            _performanceCancel.Cancel();
            performanceCallback = delegate { };
            finishedCallback = delegate { };
        }

        public virtual int TestVIN()
        {
            ObdCommand vinCmd = new ObdCommand(ObdParameters.OBD_CMD_MODE_09,
                ObdParameters.OBD_CMD_VEH_IDENTIFICATION_PID, false);
            return executeCommand(vinCmd);
        }

        //for performance test
        public virtual int TestSensorEngineRPM()
        {
            List<Command> cmdList = GetCommandsForDataList(new List<Int16>() { 12 });
            DataList dataList = new DataList(cmdList, 20000);
            return executeCommands(dataList);
        }
    }
}
