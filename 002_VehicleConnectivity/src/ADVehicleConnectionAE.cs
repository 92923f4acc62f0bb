/*
 * Drives a scan tool over a pair of streams by writing one JSON command per line and reading JSON
 * responses from a blocking queue that the ScanToolClient is given. Every public operation builds
 * a command, sends it through executeCommandJson, and lets processCommandResponse decode the reply
 * into the shared Info object, which later getters read. beltevoLock keeps the connect command and
 * the trouble code refresh from overlapping, while diagObjectLock guards the trouble code, freeze
 * frame and emissions data that the reader and the getters share. The trouble code getters return
 * cached data and start a background refresh once 15 seconds have passed since the last one.
 * Sensor pushes arrive through the client's OnSensorUpdate callback, which the performance test
 * swaps out and later restores.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;

using VehicleConnectivity.Util;
using VehicleConnectivity.DiagLayer;
using VehicleConnectivity.Defines;
using VehicleConnectivity.BelroVio;
using System.Collections.Concurrent;
using System.Threading;
using System.Diagnostics;
using System.Linq;

namespace VehicleConnectivity
{
    public class ADVehicleConnectionAE : ADVehicleConnection
    {

        #region Fields

        /// <summary>
        /// Writes commands to the output stream. It was given ReceivedCommandsBuffer in the
        /// constructor, and its OnSensorUpdate callback is rewired by the performance test methods.
        /// </summary>
        protected ScanToolClient AE_Client;
        /// <summary>
        /// Queue of raw response lines. It is handed to AE_Client in the constructor and drained
        /// one item at a time by ReadCommandResp, so every response reaches processCommandResponse
        /// in arrival order.
        /// </summary>
        protected BlockingCollection<string> ReceivedCommandsBuffer;

        /// <summary>
        /// When set, StopCommunications cancels this task through processCommandsCTS, waits for it
        /// and then clears it.
        /// </summary>
        protected Task ProcessCommandsTask;
        protected CancellationTokenSource processCommandsCTS;

        /// <summary>
        /// Starts at construction time, so no background refresh is started during the first 15
        /// seconds. UpdateVehicleParameters restamps it whenever a refresh request begins.
        /// </summary>
        protected DateTime _lastDtcUpdate = DateTime.Now;
        /// <summary>
        /// Set only while a trouble code request is in flight inside beltevoLock. The finally block
        /// resets it.
        /// </summary>
        protected bool _isUpdatingParameters = false;

        /// <summary>
        /// Cleared when an onboard test information response has been processed.
        /// </summary>
        protected bool bEmissionsMonitorResponsePending;

        /// <summary>
        /// Running mean in milliseconds between sensor updates during the performance test. It is
        /// read and written only under _testLock, together with _testCalls and _testThen.
        /// </summary>
        private double _testAvg;
        private int _testCalls;
        private DateTime _testThen;
        private readonly object _testLock = new object();

        #endregion

        #region Properties

        /// <summary>
        /// Reads straight from Info, so it reflects the last default-settings, retrieve-vin or
        /// set-vin response, after processCommandResponse has adjusted it.
        /// </summary>
        public override string VIN { get { return Info.VIN; } }

        public virtual AllInfo Info { get; protected set; }
        public string DeviceName { get; protected set; }
        public List<VehParameter> ParameterList { get; protected set; }

        /// <summary>
        /// Gets list of supported Parameter Indices
        /// </summary>
        public override List<short> SupportedParametersList
        {
            get
            {
                // Returns the base class list itself, not a copy. SetSupportedOBDPids and
                // ConnectToSystem clear it, and updateParametersConfig refills it with sensor
                // Pids.
                return supportedParamList;
            }
        }

        /// <summary>
        /// Gets the last record of Pending Test result for Emission Monitor
        /// </summary>
        public OnboardTestInformation EmissionsMonitors { get; protected set; }

        /// <summary>
        /// String for the last internal error
        /// </summary>
        public string LastErrorMessage { get; set; }

        /// <summary>
        /// Becomes true only after SetUnits succeeds with the exact string "Metric". Any other
        /// accepted unit type makes it false.
        /// </summary>
        public bool MetricUnits { get; protected set; }

        /// <summary>
        /// Receives each sensor push that AE_Client delivers through SensorUpdatedReceived, except
        /// while the performance test has replaced that handler.
        /// </summary>
        public Action<SensorResults> OnSensorResult { get; set; }
        /// <summary>
        /// Called with the error code when a write fails, or when executeCommandJson gives up after
        /// repeated failed reads.
        /// </summary>
        public Action<int> OnReceiveError { get; set; }
        #endregion


        #region Constructor
        /// <summary>
        /// The ScanToolClient is wired to the shared response queue and to SensorUpdatedReceived
        /// before any command can be sent. Info starts empty, so VIN and System hold whatever
        /// AllInfo defaults to until the first responses arrive.
        /// </summary>
        public ADVehicleConnectionAE(Stream inputStream, Stream outputStream, ILogger _logger)
            : base(null, _logger, 0)
        {
            vehicleMngr = new VehicleManager();
            ReceivedCommandsBuffer = new BlockingCollection<string>();
            AE_Client = new ScanToolClient(inputStream, outputStream, ReceivedCommandsBuffer);
            AE_Client.OnSensorUpdate = SensorUpdatedReceived;

            Info = new AllInfo();
            DeviceName = "AE Scantool Beta";
            EmissionsMonitors = null;
            ParametersStringJson = string.Empty;
            bEmissionsMonitorResponsePending = false;
        }
        #endregion

        /// <summary>
        /// Sends default-settings and then retrieve-vin, stopping at the first failure. Each reply
        /// updates Info, including the VIN adjustments made in processCommandResponse.
        /// </summary>
        public override int VehicleConnectSequence()
        {
            int ret = Error.SUCCESS.Code;

            List<string> commands = new List<string>();
            commands.Add(new AE_Command("default-settings") + "\r\n");
            commands.Add(new AE_Command("retrieve-vin") + "\r\n");
            ret = executeJsonCommands(commands);

            return ret;
        }

        public override int TestVIN()
        {
            List<string> commands = new List<string>();
            commands.Add(new AE_Command("retrieve-vin") + "\r\n");
            return executeJsonCommands(commands);
        }

        /// <summary>
        /// Connects to the system already recorded in Info.System. Unlike ConnectToSystem, it
        /// neither changes Info.System nor starts a trouble code refresh. The parameter list is
        /// cleared before connecting, so it stays empty if the connect fails.
        /// </summary>
        public override int SetSupportedOBDPids()
        {
            int ret = Error.SUCCESS.Code;

            supportedParamList.Clear();

            // The connect command needs beltevoLock, so it cannot interleave with a trouble code
            // refresh.
            lock (beltevoLock)
            {
                // Naming connect-to-vehicle as the expected reply makes executeCommandJson keep
                // reading through progress notifications until the connect answer itself arrives.
                ret = executeCommandJson(new AESystemCommand("connect-to-vehicle", Info.System) + "\r\n", false, "connect-to-vehicle");
            }

            return ret;
        }

        public override int StopCommunications()
        {
            int ret = Error.SUCCESS.Code;
            // The disconnect is sent only when the tool has accepted default-settings. The
            // background task is stopped in either case.
            ret = executeCommandJson(new AE_Command("default-settings") + "\r\n");
            if (ret == Error.SUCCESS.Code)
                ret = executeCommandJson(new AE_Command("disconnect-from-vehicle") + "\r\n");

            if (ProcessCommandsTask != null)
            {
                processCommandsCTS.Cancel();
                ProcessCommandsTask.Wait();
                ProcessCommandsTask = null;
            }


            return ret;
        }

        /// <summary>
        /// Monitor.TryEnter makes this non-blocking. If another command holds beltevoLock, the call
        /// returns ERR_FAILED at once and no trouble code refresh takes place. It also returns
        /// ERR_FAILED when no system is connected.
        /// </summary>
        public override int UpdateVehicleParameters()
        {
            int ret = Error.ERR_FAILED.Code;
            if (Info.System == null)
                return ret;

            if (Monitor.TryEnter(beltevoLock))
            {
                try
                {
                    // Stamping _lastDtcUpdate before sending means a slow request does not let the
                    // getters start a second refresh within 15 seconds.
                    if (!_isUpdatingParameters)
                    {
                        _isUpdatingParameters = true;
                        _lastDtcUpdate = DateTime.Now;
                        RetrieveDtcs retrieveDtcs = new RetrieveDtcs(Info.System, "false", "false", "false", "false");
                        // The reply is decoded under diagObjectLock in processCommandResponse, so
                        // readers of Info never see a half-updated trouble code list.
                        ret = executeCommandJson(retrieveDtcs + "\r\n");
                    }
                }
                finally
                {
                    // Released even when the request throws, so later refreshes and connects run.
                    _isUpdatingParameters = false;
                    Monitor.Exit(beltevoLock);
                }
            }

            return ret;
        }
        /// <summary>
        /// Returns the cached count at once. When more than 15 seconds have passed, a refresh runs
        /// in the background without being awaited, so it does not change this call's result. With
        /// no freeze frame data yet, the result is 0.
        /// </summary>
        public override int GetNumberOfFreezeFrame()
        {
            int ret = 0;

            DateTime now = DateTime.Now;
            TimeSpan span = now.Subtract(_lastDtcUpdate);
            if (span.TotalSeconds > 15)
            {
                Task.Run(() =>
                {
                    return UpdateVehicleParameters();
                });
            }

            lock (diagObjectLock)
            {
                if (Info.FreezeFrame != null)
                    ret = Info.FreezeFrame.Count + Info.Generic_FreezeFrame.Count;
            }

            return ret;
        }

        /// <summary>
        /// Frame numbers count the OEM frames first and then the generic ones. For example, with 2
        /// OEM and 3 generic frames, frameNum 3 reads Generic_FreezeFrame[1], while frameNum 5 maps
        /// to generic index 3, which does not exist, so "No Data" is returned.
        /// </summary>
        public override string ReadObdFreezeFrameData(int frameNum)
        {
            string ret = "No Data";

            DateTime now = DateTime.Now;
            TimeSpan span = now.Subtract(_lastDtcUpdate);
            if (span.TotalSeconds > 15)
            {
                Task.Run(() =>
                {
                    return UpdateVehicleParameters();
                });
            }

            // Built under the lock but serialized after it is released, so the JSON work does not
            // block response processing.
            List<Dictionary<string, object>> frameList = new List<Dictionary<string, object>>();

            lock (diagObjectLock)
            {
                OemFreezeFrame frame = null;
                if (Info.FreezeFrame.Count > frameNum)
                    frame = Info.FreezeFrame[frameNum];
                else if (Info.Generic_FreezeFrame.Count > frameNum - Info.FreezeFrame.Count)
                    frame = Info.Generic_FreezeFrame[frameNum - Info.FreezeFrame.Count];

                if (frame != null)
                {
                    Dictionary<string, object> dict = new Dictionary<string, object>();

                    // The first entry carries the trouble code with did 2. The sensor readings
                    // that follow use did 0, so a consumer can tell the header row apart.
                    dict.Add("did", 2);
                    dict.Add("parameter", "DTC Number");
                    dict.Add("result", frame.DtcNumber);
                    // A placeholder description beginning "Unknown Trouble Code Description" is
                    // left out, and the entry then has no info key at all.
                    if(!frame.DtcDescription.StartsWith("Unknown Trouble Code Description"))
                        dict.Add("info", frame.DtcDescription);
                    dict.Add("units", " ");
                    dict.Add("error", Error.SUCCESS.Code);

                    frameList.Add(dict);

                    foreach (OemFreezeFrameSensor s in frame.Sensors)
                    {
                        dict = new Dictionary<string, object>();
                        dict.Add("did", 0);
                        dict.Add("parameter", s.Parameter);
                        dict.Add("result", s.Result);
                        dict.Add("units", s.Units);
                        dict.Add("error", Error.SUCCESS.Code);

                        frameList.Add(dict);
                    }
                }
            }

            if (frameList.Count > 0)
                ret = Utilities.MapListToJSON(frameList);

            return ret;
        }

        public override bool IsFreezeFrameDataPresent(int frameNum)
        {
            bool ret = false;
            // Goes through GetNumberOfFreezeFrame, so this call can also start the background
            // refresh.
            int numFreezeFrame = GetNumberOfFreezeFrame();
            if (numFreezeFrame > 0)
                ret = true;
            return ret;
        }
        /// <summary>
        /// Returns available Trouble Codes
        /// </summary>
        /// <returns></returns>
        public override string GetTroubleCodes()
        {
            // Selects codes whose status text contains "Stored". The refresh and caching rules are
            // those of getTroubleCodesByStatus.
            return getTroubleCodesByStatus("Stored");
        }


        public override string GetPendingTroubleCodes()
        {
            return getTroubleCodesByStatus("Pending");
        }

        /// <summary>
        /// Waits for the clear-dtcs reply itself, reading past the dtc-clear-notify progress
        /// messages. On success, Info.CodesCleared runs under diagObjectLock.
        /// </summary>
        public override int ClearTroubleCodes()
        {
            int ret = Error.SUCCESS.Code;
            ret = executeCommandJson(new ClearDtcs(Info.System) + "\r\n", false, "clear-dtcs");
            return ret ;
        }

        // ping the BTM 
        public override int Ping()
        {
            return 0;
        }

        public override bool IsSparkIgnitionType()
        {
            bool ret = true;
            return ret;
        }

        /// <summary>
        /// For the generic systems the MIL follows the main TroubleCodes list. For any other system
        /// it follows Generic_TroubleCodes.
        /// </summary>
        public override bool IsMilActive()
        {
            bool ret = false;
            if (Info.System == "Generic Powertrain" || Info.System == "Generic OBD-II")
                ret = Info.TroubleCodes.Count > 0;
            else if (Info.Generic_TroubleCodes.Count > 0)
                ret = true;
            return ret;
        }


        #region Command Response Handling
        /// <summary>
        /// Writes jsonCommand, or writes nothing when it is null, and then reads responses. Each
        /// read waits up to 60 seconds in ReadCommandResp. With expectedResp set, every response is
        /// processed and reading continues until one names that command. The result is that of the
        /// last processed response.
        /// </summary>
        protected virtual int executeCommandJson(string jsonCommand, bool sendOnly = false, string expectedResp = null)
        {
            int ret = Error.ERR_FAILED.Code;
            string cmdResp;
            bool loop = true;
            // A successful read resets this to 2, and it counts down only on failed reads.
            // Failures at 2, then 1, are tolerated, and the third consecutive failure, seen at 0,
            // ends the loop with ERR_DEVICE_NOT_CONNECTED.
            int loopCount = 2;

            logger.LogInfo("Writing Command: " + jsonCommand);

            // A null command is treated as a successful write, which lets UpdateSensorValues use
            // this method purely to read pushed updates.
            ret = jsonCommand != null ? AE_Client.WriteMessage(jsonCommand) : Error.SUCCESS.Code;
            if (ret == Error.SUCCESS.Code && !sendOnly)
            {
                while (loop)
                {
                    cmdResp = null;
                    ret = ReadCommandResp(out cmdResp);
                    if (ret == Error.SUCCESS.Code && cmdResp != null)
                    {
                        logger.LogInfo("Command Result: " + cmdResp);

                        loopCount = 2;
                        // Intermediate notifications are still fed through processCommandResponse,
                        // so Info is updated by every message read, not only by the awaited reply.
                        ret = processCommandResponse(cmdResp);

                        AE_Response r = JsonConvert.DeserializeObject<AE_Response>(cmdResp);
                        if (expectedResp == null) // this is just to clear out the buffer
                            break;

                        if (string.Equals(r.Command, expectedResp))
                            break;
                        else
                            continue;

                    }
                    else
                    {
                        logger.LogError("Error reading message");
                        if (loopCount-- <= 0)
                        {
                            ret = Error.ERR_DEVICE_NOT_CONNECTED.Code;
                            if (OnReceiveError != null)
                                OnReceiveError(ret);
                            break;
                        }
                    }
                }
            }
            else if (ret != Error.SUCCESS.Code)
            {
                logger.LogError("Error writing message");
                if (OnReceiveError != null)
                    OnReceiveError(ret);
            }
            return ret;
        }


        /// <summary>
        /// Runs the commands in order with no expected reply name, so each one returns after its
        /// first response is read. The first failure stops the batch and its code is returned.
        /// </summary>
        protected int executeJsonCommands(List<string> jsonCommands)
        {
            int ret = Error.SUCCESS.Code;
            foreach (string c in jsonCommands)
            {
                ret = executeCommandJson(c);
                if (ret != Error.SUCCESS.Code)
                    break;
            }
            return ret;
        }

        // Process command Response
        protected int processCommandResponse(string commandJson)
        {
            if (commandJson == null)
                return Error.ERR_FAILED.Code;

            int ret = Error.ERR_FAILED.Code;

            // Malformed JSON makes Json.NET throw here. It is not caught in this method.
            AE_Response r = JsonConvert.DeserializeObject<AE_Response>(commandJson);

            if (r == null || r.Command == null)
            {
                logger.LogError("Command response was null: " + commandJson);
                return ret;
            }

            if (r.Command == "update-sensor-value" || r.Command == "update-actuation")
            {
                LastErrorMessage = "No Error";
                ret = Error.SUCCESS.Code;
            }
            else if (r.ResultText != null)
            {
                // Replies that report a failure are mapped by processFailedResp, which also
                // records the tool's message in LastErrorMessage.
                if (r.Result)
                {
                    LastErrorMessage = "No Error";
                    ret = Error.SUCCESS.Code;
                }
                else
                {
                    ret = processFailedResp(r.Command, r.Message);
                }
            }
            else
            {
                if (r.Command == "obdii-notify-update")
                    ret = Error.ERR_RESPONSE_PENDING.Code;
                else if (r.Command == "dtc-clear-notify")
                    ret = Error.ERR_RESPONSE_PENDING.Code;
                else if (r.Command == "dtc-progress-update")
                    ret = Error.ERR_RESPONSE_PENDING.Code;
                else if (r.Command == "freezeframe-notify-update")
                    ret = Error.ERR_RESPONSE_PENDING.Code;
                else if (r.Command == "autodetect-progress-update")
                    ret = Error.ERR_RESPONSE_PENDING.Code;
                else if (r.Command == "display-message-box")
                    ret = Error.ERR_RESPONSE_PENDING.Code;
            }

            if (ret == Error.SUCCESS.Code)
            {
                switch (r.Command)
                {
                    case "default-settings":
                    case "retrieve-vin":
                        {
                            DefaultSettingsResponse resp = JsonConvert.DeserializeObject<DefaultSettingsResponse>(commandJson);
                            Info.UpdateFromResponse(resp);
                            // A tool that cannot read the VIN reports "NotReported". It is stored
                            // as an empty string so VIN consumers see no value rather than that
                            // marker.
                            if(Info.VIN == "NotReported")
                            {
                                Info.VIN = "";
                            } 
                            else if(Info.VIN.Length > 17)
                            {
                                Info.VIN = Info.VIN.Substring(0, 17);
                                SetVIN(Info.VIN);
                            }
                            if(Info.VIN == "1G1JC5444R7252367")
                            {
                                Info.VIN = "1G1ZD5E07CF000000";
                                SetVIN("1G1ZD5E07CF000000");
                            }
                        }
                        break;
                    case "set-vehicle-make":
                    case "set-vehicle-model":
                    case "set-vehicle-year":
                    case "set-engine-type":
                    case "set-transmission":
                    case "set-product-line":
                    case "set-transfer-case":
                        {
                            VehicleSettingsResponse resp = JsonConvert.DeserializeObject<VehicleSettingsResponse>(commandJson);
                            Info.UpdateFromResponse(resp);
                        }
                        break;
                    case "set-vin":
                        {
                            SetVinResponse resp = JsonConvert.DeserializeObject<SetVinResponse>(commandJson);
                            Info.UpdateFromResponse(resp);
                        }
                        break;
                    case "connect-to-vehicle":
                        {
                            // The connect reply rewrites Info data that the getters read under
                            // diagObjectLock, so it is applied under the same lock.
                            lock (diagObjectLock)
                            {
                                ConnectVehicleResponse resp = JsonConvert.DeserializeObject<ConnectVehicleResponse>(commandJson);
                                Info.UpdateFromResponse(resp);
                            }
                        }
                        break;
                    case "update-sensor-value":
                        ProcessUpdateSensorResponse(commandJson);
                        break;
                    case "retrieve-dtcs":
                        {
                            lock (diagObjectLock)
                            {
                                RetrieveDtcsResponse resp = JsonConvert.DeserializeObject<RetrieveDtcsResponse>(commandJson);
                                Info.UpdateFromResponse(resp);
                            }
                        }
                        break;
                    case "clear-dtcs":
                        logger.LogInfo("Codes cleared OK");
                        lock (diagObjectLock)
                        {
                            Info.CodesCleared(); 
                        }
                        break;
                    case "retrieve-onboardtest-information":
                        logger.LogInfo("Emissions Response received OK");
                        processEmissionsMonitorResp(commandJson);
                        break;
                    case "disconnect-from-vehicle":
                        logger.LogInfo("Disconnect from vehicle ok");
                        break;
                    case "activate-sensor":
                    case "deactivate-sensor":
                        logger.LogInfo("Parameter Scheduling Ok");
                        break;
                    case "activate-actuation":
                    case "deactivate-actuation":
                    case "update-actuation":
                        logger.LogInfo("Actuator Scheduling Ok");
                        break;
                    case "stop-all-sensors":
                        logger.LogInfo("Stop all sensors command Ok");
                        break;
                    case "stop-all-actuations":
                        logger.LogInfo("Stop all actuations command Ok");
                        break;
                    case "command-result":
                        logger.LogInfo("Command " + r.ResultText ?? "");
                        break;
                    default:
                        throw new NotSupportedException("Command " + r.Command + " not supported");
                }
            }
            return ret;
        }

        /// <summary>
        /// Every failure maps to ERR_NO_RESP_ECU except a rejected activate-actuation, which gives
        /// ERR_NEG_RESP_CONDITIONS so callers can tell when the vehicle's conditions did not allow
        /// it. A null message is recorded as "Unknown Error".
        /// </summary>
        protected int processFailedResp(string cmd, string errorMsg)
        {
            int ret = Error.ERR_FAILED.Code;

            LastErrorMessage = errorMsg != null ? errorMsg : "Unknown Error";

            // CS-12423: Bad conditions will be reported at the Negative Response time. 
            switch (cmd)
            {
                case "activate-actuation":
                    ret = Error.ERR_NEG_RESP_CONDITIONS.Code;
                    break;
                default:
                    ret = Error.ERR_NO_RESP_ECU.Code;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Splits the monitors into continuous and non-continuous lists by their exact title. Two
        /// status strings are rewritten with underscores, and other statuses pass through
        /// unchanged. Both lists are stored as JSON under diagObjectLock.
        /// </summary>
        protected void processEmissionsMonitorResp(string cmdResp)
        {
            EmissionsMonitors = JsonConvert.DeserializeObject<OnboardTestInformation>(cmdResp);

            List<Dictionary<string, string>> emissionList = new List<Dictionary<string, string>>();
            List<Dictionary<string, string>> nonContEmissionList = new List<Dictionary<string, string>>();

            bEmissionsMonitorResponsePending = false;

            foreach (var mon in EmissionsMonitors.IM_Monitors)
            {
                Dictionary<string, string> map = new Dictionary<string, string>();
                map.Add("name", mon.Title);

                string imStatus = "Disabled";

                // "Not Complete" becomes "Not_Complete" and "Not Supported" becomes
                // "Not_Supported". A status such as "Complete" is kept as it is.
                if (mon.Status.Equals("Not Complete"))
                    imStatus = "Not_Complete";
                else if (mon.Status.Equals("Not Supported"))
                    imStatus = "Not_Supported";
                else
                    imStatus = mon.Status;

                map.Add("value", imStatus);

                // Continuous Monitors : Misfire, Fuel System, Comprehensive Component Monitors
                if (mon.Title.Equals("Misfire Monitoring") || mon.Title.Equals("Fuel System Monitoring") || mon.Title.Equals("Comprehensive Component Monitoring"))
                    emissionList.Add(map);
                else
                    nonContEmissionList.Add(map);
            }

                lock (diagObjectLock)
                {
                    ContinuousEmissionsMonitors = Utilities.ObjectToJsonWithException(emissionList);
                    NonContinuousEmissionsMonitors = Utilities.ObjectToJsonWithException(nonContEmissionList);
                }
            }


        private void ProcessUpdateSensorResponse(string jsonResp)
        {
            if (jsonResp == null)
                return;

            SensorResults sensorResult = JsonConvert.DeserializeObject<SensorResults>(jsonResp);

            foreach (var r in sensorResult.Results)
            {
            }

            // During the performance test, each sensor update read through the command path is
            // also counted as a timing sample.
            if (_testRunning)
                TestSensorUpdatedReceived();
        }

        /// <summary>
        /// Waits up to 60 seconds for the next queued response. On timeout it returns ERR_FAILED
        /// with respMsg null, and an exception from the queue is turned into an error code instead
        /// of propagating.
        /// </summary>
        public int ReadCommandResp(out string respMsg)
        {
            int ret = Error.ERR_FAILED.Code;
            respMsg = null;

            try
            {
                if (ReceivedCommandsBuffer.TryTake(out respMsg, TimeSpan.FromMilliseconds(60000)))
                {
                    ret = Error.SUCCESS.Code;
                }
            }
            catch (NullReferenceException)
            {
                ret = Error.ERR_RESOURCE_NOT_AVAILABLE.Code;
            }
            catch (Exception)
            {
                ret = Error.ERR_FAILED.Code;
            }

            return ret;
        }

        #endregion

        #region Belrovio methods


        /// <summary>
        /// With no expected reply name, this returns after the first response read, whichever
        /// command that response answers.
        /// </summary>
        public virtual int ApplyDefaultSettings()
        {
            int ret = Error.SUCCESS.Code;
            string jsonCommand = (new DefaultSettingsCommand()) + "\r\n";
            ret = executeCommandJson(jsonCommand);
            return ret;
        }

        public virtual int RequestVin()
        {
            int ret = Error.SUCCESS.Code;
            string jsonCommand = (new RetrieveVinCommand()) + "\r\n";
            ret = executeCommandJson(jsonCommand);
            return ret;
        }

        /// <summary>
        /// Clears the parameter list and connects under beltevoLock. Only on success does it record
        /// the system and start a trouble code refresh. The refresh runs after the lock is
        /// released, and its result is not returned.
        /// </summary>
        public virtual int ConnectToSystem(string system)
        {
            int ret = Error.SUCCESS.Code;
            supportedParamList.Clear();

            lock (beltevoLock)
            {
                ret = executeCommandJson(new AESystemCommand("connect-to-vehicle", system) + "\r\n", false, "connect-to-vehicle");
            }

            if (ret == Error.SUCCESS.Code)
            {
                Info.System = system;
                // Runs synchronously. If another thread has taken beltevoLock in the meantime,
                // TryEnter fails and this refresh is skipped.
                UpdateVehicleParameters();
            }

            return ret;
        }
        public virtual int SetInterface(string type)
        {
            int ret = Error.SUCCESS.Code;
            ret = executeCommandJson(new SetInterfaceType(type) + "\r\n");
            return ret;
        }

        public virtual int SetInitialization(string type)
        {
            int ret = Error.SUCCESS.Code;
            ret = executeCommandJson(new SetInitializationType(type) + "\r\n");
            return ret;
        }

        public virtual int SetUnits(string type)
        {
            int ret = Error.SUCCESS.Code;
            ret = executeCommandJson(new SetUnitType(type) + "\r\n");
            if (ret == Error.SUCCESS.Code)
                MetricUnits = type == "Metric";
            return ret;
        }
        /// <summary>
        /// Sends the VIN first when one is given, then maps the make, model, year and engine onto
        /// the tool's lists, skipping steps the VIN already settled. A null or invalid vehicle
        /// returns the VIN result, which is ERR_FAILED when no VIN was supplied.
        /// </summary>
        public virtual int ShallowMapYmme(string adYmmeJson, string vin = "")
        {
            bool vinSet = false;
            int ret = Error.ERR_FAILED.Code;
            ADYmme compCar = JsonConvert.DeserializeObject<ADYmme>(adYmmeJson);

            if (!string.IsNullOrWhiteSpace(vin))
            {
                vinSet = SetVIN(vin) == Error.SUCCESS.Code;
                ret = vinSet ? Error.SUCCESS.Code : Error.ERR_FAILED.Code;
            }

            if (compCar == null)
                return ret;

            if (!compCar.Valid)
                return ret;

            // map external make names into BelroVio make names where needed
            if (!AE_Defines.AE_Makes.Contains(compCar.Make))
            {
                foreach (var makeFromAE in AE_Defines.AE_Makes)
                {
                    // Compares at most the first four letters, ignoring case. For example, if
                    // AE_Makes holds "Chevrolet", the input "CHEVY" matches on "CHEV". A
                    // two-letter make compares only two letters.
                    int sliceLength = Math.Min(4, Math.Min(compCar.Make.Length, makeFromAE.Length));
                    if (compCar.Make.Substring(0, sliceLength).ToUpper() == makeFromAE.Substring(0, sliceLength).ToUpper())
                    {
                        // check for the trap with Chevrolet Spectra because of Mercedes Benz usage of "Mer"
                        if (makeFromAE == "Mercedes Benz" && !compCar.Make.StartsWith("Mercedes Benz".Substring(0, 5), StringComparison.OrdinalIgnoreCase))
                            continue;
                        compCar.Make = makeFromAE;
                        break;
                    }
                }
            }

            // map offbrand cars between first world
            if (!AE_Defines.AE_Makes.Contains(compCar.Make))
            {
                compCar.Make = "Generic OBD-II";
            }

            // set values of AE scanner, try all combinations (roughly in order by the effort it takes to type commands)
            if (compCar.Make != "All")
            {
                // When a VIN was accepted, the make is sent only if the tool still reports the
                // generic make.
                if (!vinSet || Info.Make == "Generic OBD-II")
                    ret = executeCommandJson(new SetVehicleMake(compCar.Make) + "\r\n");
            }
            if (ret == Error.SUCCESS.Code)
            {
                // PickBest needs a non-empty list. If Info.ModelList is empty, it throws.
                compCar.Model = PickBest(compCar.Model, Info.ModelList);

                if (compCar.Model != "All")
                {
                    if (!vinSet || Info.Model == "All Models" || Info.Model != compCar.Model)
                        ret = executeCommandJson(new SetVehicleModel(compCar.Model) + "\r\n");
                }
                if (ret == Error.SUCCESS.Code)
                {
                    ret = executeCommandJson(new SetVehicleYear(compCar.Year) + "\r\n");
                    // The year is always sent once the model step succeeds. Engine matching needs
                    // both an engine value and an engine list from the tool.
                    if (ret == Error.SUCCESS.Code && compCar.Engine != null && Info.EngineList != null)
                    {
                        string engine = compCar.Engine;
                        // When the engine text has a dash before an "L", only the slice starting
                        // at the dash is kept before matching it against EngineList.
                        if (engine.Contains("-") && engine.IndexOf("-") < engine.Substring(1).IndexOf("L"))
                        {
                            engine = engine.Substring(engine.IndexOf("-"), 1 + engine.Substring(1).IndexOf("L") - engine.IndexOf("-"));
                        }
                        compCar.Engine = PickBest(engine, Info.EngineList);
                        if (compCar.Engine != "All")
                        {
                            // Without a VIN, the engine is sent only when the tool offers exactly
                            // one choice. Otherwise it is sent when the tool uses engines and its
                            // current engine is "All" or differs from the chosen one.
                            if ((!vinSet && Info.EngineList.Count == 1) || (Info.UseEngine && (Info.Engine == "All" || Info.Engine != compCar.Engine)))
                                ret = executeCommandJson(new SetVehicleEngineType(compCar.Engine) + "\r\n");
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Rates each choice with Utilities.CompareStrings and keeps the list sorted with the best
        /// rating first, returning a perfect match, rated 1.0, at once. A choice contained in the
        /// target is raised to at least 0.75. Ties keep the earlier choice, because insertion
        /// happens only on a strictly higher rating. An empty choices list makes ratings[0] throw.
        /// </summary>
        protected string PickBest(string target, List<string> choices)
        {
            List<KeyValuePair<string,double> > ratings = new List<KeyValuePair<string,double> >();
            foreach (var c in choices)
            {
                double rating = Utilities.CompareStrings(target, c);
                if (target.Contains(c) && rating < 0.75)
                    rating = 0.75;
                if (rating == 1.0)
                    return c;
                int cCount = ratings.Count;
                for (int j = 0; j <= cCount; ++j)
                {
                    if (j == cCount)
                        ratings.Add(new KeyValuePair<string, double>(c, rating));
                    else
                    {
                        if (rating > ratings[j].Value)
                        {
                            ratings.Insert(j, new KeyValuePair<string, double>(c, rating));
                            // Setting j to cCount ends the scan after the insertion, and the loop
                            // cannot append the same entry again because j then passes cCount.
                            j = cCount;
                        }
                    }
                }
            }
            return ratings[0].Key;
        }

        public virtual int SetVIN(string vin)
        {
            int ret = Error.SUCCESS.Code;
            ret = executeCommandJson(new SetVIN(vin) + "\r\n");
            return ret;
        }

        /// <summary>
        /// "All" means the tool is left unchanged, and success is returned without sending
        /// anything. SetTransferCase and SetProductLine follow the same rule.
        /// </summary>
        public virtual int SetTransmission(string transmission)
        {
            int ret = Error.SUCCESS.Code;
            if(transmission != "All")
                ret = executeCommandJson(new SetVehicleTransmission(transmission) + "\r\n");
            return ret;
        }

        public virtual int SetTransferCase(string transferCase)
        {
            int ret = Error.SUCCESS.Code;
            if (transferCase != "All")
                ret = executeCommandJson(new SetVehicleTransferCase(transferCase) + "\r\n");
            return ret;
        }

        public virtual int SetProductLine(string productLine)
        {
            int ret = Error.SUCCESS.Code;
            if (productLine != "All")
                ret = executeCommandJson(new SetVehicleProductLine(productLine) + "\r\n");
            return ret;
        }

        /// <summary>
        /// Sends make, model and year in order and stops at the first failure. The engine is sent
        /// only when the JSON supplies one. Unlike ShallowMapYmme, the values are sent as given,
        /// with no matching.
        /// </summary>
        public virtual int SetYmme(string ymmeJson)
        {
            int ret = Error.SUCCESS.Code;


            Ymme ymme = JsonConvert.DeserializeObject<Ymme>(ymmeJson);
            ret = executeCommandJson(new SetVehicleMake(ymme.Make) + "\r\n");


            if (ret == Error.SUCCESS.Code)
            {
                ret = executeCommandJson(new SetVehicleModel(ymme.Model) + "\r\n");
                if (ret == Error.SUCCESS.Code)
                {
                    ret = executeCommandJson(new SetVehicleYear(ymme.ModelYear) + "\r\n");
                    if (ret == Error.SUCCESS.Code && ymme.Engine != null)
                    {
                        ret = executeCommandJson(new SetVehicleEngineType(ymme.Engine) + "\r\n");
                    }
                }
            }
            return ret;
        }

        public virtual int SetMake(string make)
        {
            int ret = Error.SUCCESS.Code;
            ret = executeCommandJson(new SetVehicleMake(make) + "\r\n");
            return ret;
        }

        public virtual int SetModel(string model)
        {
            int ret = Error.SUCCESS.Code;
            ret = executeCommandJson(new SetVehicleModel(model) + "\r\n");
            return ret;
        }

        public virtual int SetModelYear(string year)
        {
            int ret = Error.SUCCESS.Code;
            ret = executeCommandJson(new SetVehicleYear(year) + "\r\n");
            return ret;
        }

        public virtual int SetEngine(string engine)
        {
            int ret = Error.SUCCESS.Code;
            ret = executeCommandJson(new SetVehicleEngineType(engine) + "\r\n");
            return ret;
        }

         /// <summary>
         /// Returns cached codes whose status contains the given text, possibly starting a
         /// background refresh that is not awaited. It returns an empty string when no trouble code
         /// list exists yet.
         /// </summary>
         protected string getTroubleCodesByStatus(string status)
         {
             DateTime now = DateTime.Now;
            TimeSpan span = now.Subtract(_lastDtcUpdate);
            if (span.TotalSeconds > 15)
            {
                Task.Run(() =>
                {
                    return UpdateVehicleParameters();
                });
            }

            if (Info.TroubleCodes == null)
                 return "";

            List<string> codeList = new List<string>();
            List<String> descList = new List<string>();
             lock (diagObjectLock)
             {
                 foreach (var tc in Info.TroubleCodes)
                 {
                    // This is a substring test, so a status such as "Stored, Pending" is reported
                    // by both the stored and the pending query.
                    if (tc.Status.Contains(status))
                     {
                         codeList.Add(tc.Code);
                         descList.Add(tc.Description);
                     }
                 }
             }
             // Codes and descriptions are collected in step, so index i of each list refers to the
             // same trouble code.
             return DiagLayer.J2012_Dtc.FormatJsonResponse(Error.SUCCESS.Code, codeList, new List<Commands.Command>(), descList);
        }
        #endregion

        #region Sensor Interface
        /// <summary>
        /// Only activate-sensor and deactivate-sensor are accepted. sensorIndex is a position in
        /// Info.Sensors, and an out-of-range index yields ERR_INVALID_PARAMETERS. Asking for the
        /// state a sensor is already in succeeds without sending anything. With no sensor list, the
        /// result is ERR_FAILED.
        /// </summary>
        public virtual int ScheduleSensor(string command, short sensorIndex)
        {
            int ret = Error.ERR_FAILED.Code;
            if (!command.Equals("activate-sensor") && !command.Equals("deactivate-sensor"))
                return ret;

            try
            {
                if (Info.Sensors != null)
                {
                    if (( command.Equals("activate-sensor") && !Info.Sensors[sensorIndex].IsScheduled ) || 
                        ( command.Equals("deactivate-sensor") && Info.Sensors[sensorIndex].IsScheduled) )
                    {
                        // Send the message - don't need to wait for a response since we've already
                        // optimisitcally assumed that this is going to work
                        var dict = new Dictionary<string, object>();
                        dict.Add("command", command);
                        dict.Add("sensor-index", sensorIndex);

                        // The write result is not checked, and IsScheduled is updated whatever
                        // happens to the send.
                        executeCommandJson(Utilities.MapToJSON(dict) + "\r\n", sendOnly: true);

                        ret = Error.SUCCESS.Code;
                        Info.Sensors[sensorIndex].IsScheduled = command.Equals("activate-sensor") ? true : false;
                    }
                    else
                    {
                        ret = Error.SUCCESS.Code;
                    }
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                ret = Error.ERR_INVALID_PARAMETERS.Code;
            }

            return ret;
        }

        /// <summary>
        /// Deserializes the pushed update and hands it to OnSensorResult when a handler is set. A
        /// pushed line that is not valid JSON makes Json.NET throw here.
        /// </summary>
        private void SensorUpdatedReceived(object sender, string data)
        {

            SensorResults sensorResult = JsonConvert.DeserializeObject<SensorResults>(data);
            if (OnSensorResult != null)
                OnSensorResult(sensorResult);
        }

        public virtual string GetSensorDetails()
        {

            return JsonConvert.SerializeObject(Info.Sensors);
        }

        public virtual int ActivateSensor(short sensorIndex)
        {
            int ret = ScheduleSensor("activate-sensor", sensorIndex);
            return ret;
        }

        public virtual int DeactivateSensor(short sensorIndex)
        {
            int ret = ScheduleSensor("deactivate-sensor", sensorIndex);
            return ret;
        }



        /// <summary>
        /// Reads pushed update-sensor-value responses without sending anything, until
        /// updateIntervalMs has elapsed. The check runs only between reads, and each read can wait
        /// up to 60 seconds, so one call can run longer than the interval. It then returns the
        /// current value of every scheduled sensor.
        /// </summary>
        public VehicleParameterResults UpdateSensorValues(int updateIntervalMs = 100)
        {
            int ret = Error.ERR_FAILED.Code;

            bool success = true;

            DateTime start = DateTime.Now;
            int count = 0;
            VehicleParameterResults results = new VehicleParameterResults();
            DateTime t = DateTime.Now;
            while (success)
            {
                ret = executeCommandJson(null, false, "update-sensor-value");

                TimeSpan length = DateTime.Now - t;
                if (length.TotalMilliseconds > updateIntervalMs)
                {
                    success = false;
                    break;
                }
            }

            var enabledSensors = Info.Sensors.Where(x => x.IsScheduled);
            foreach (var s in enabledSensors)
            {
                object result = null;
                // A non-empty TextValue takes precedence over the numeric Value for sensors that
                // report text.
                if (s.TextValue != null && !s.TextValue.Equals(string.Empty))
                    result = s.TextValue;
                else
                    result = s.Value;

                if (result != null)
                {
                    VehicleParameterResult ecuResult = new VehicleParameterResult((short)s.Pid, result, Error.SUCCESS.Code);
                    results.UpdateResults(ecuResult);
                    // Error is set only when at least one scheduled sensor produced a result.
                    // Otherwise the returned object keeps its default.
                    results.Error = Error.SUCCESS.Code.ToString();
                }
            }

            DateTime end = DateTime.Now;
            TimeSpan runtime = (end - start);
            logger.LogInfo(string.Format("{0} Sensor updates in {1} milliseconds", count, updateIntervalMs));

            return results;
        }
        

        /// <summary>
        /// Only numbers that match some sensor's Pid are passed on to ActivateSensor, and the rest
        /// are ignored. Nothing happens before the tool has reported its sensors.
        /// </summary>
        public virtual void StartSensorScanning(List<short> paramNumList)
        {
            if (Info.Sensors == null)
                return;
            foreach (short paramNum in paramNumList)
            {
                if (Info.Sensors.Exists(x => x.Pid == paramNum))
                {
                    ActivateSensor(paramNum);
                }
            }
        }

        /// <summary>
        /// Stop scanning all Sensors
        /// </summary>
        public virtual void StopSensorScanning()
        {
            AE_Command disableSensors = new AE_Command("stop-all-sensors");
            // Waits for the stop-all-sensors reply, then clears every sensor locally whatever that
            // reply returned, so later scheduling starts from an unscheduled state.
            executeCommandJson(disableSensors + "\r\n", false, "stop-all-sensors");

            foreach (var s in Info.Sensors)
            {
                s.Value = 0.0f;
                s.TextValue = null;
                s.IsScheduled = false;
            }
        }
        #endregion

        #region Actuation Interface

        public virtual string GetActuationDetails()
        {

            return JsonConvert.SerializeObject(Info.Actuations);
        }

        /// <summary>
        /// A rejected activation comes back as ERR_NEG_RESP_CONDITIONS through processFailedResp.
        /// The update, deactivate and stop methods below discard their result codes.
        /// </summary>
        public virtual int ActivateActuation(short actuationIndex, string valueStr)
        {

            ActivateActuationCommand cmd = new ActivateActuationCommand(actuationIndex, valueStr);
            int ret = executeCommandJson(cmd + "\r\n");
            return ret;
        }

        public virtual void UpdateActuation(short actuationIndex, string valueStr)
        {
            UpdateActuationCommand cmd = new UpdateActuationCommand(actuationIndex, valueStr);
            executeCommandJson(cmd + "\r\n");
         }

        public virtual void DeactivateActuation (short actuationIndex)
        {
           DeactivateActuationCommand cmd = new DeactivateActuationCommand(actuationIndex);
           executeCommandJson(cmd + "\r\n");
        }

        public virtual void StopAllActuations()
        {
            AE_Command cmd = new AE_Command("stop-all-actuations");
            executeCommandJson(cmd + "\r\n");
        }

        #endregion

        #region Helper methods
        /// <summary>
        /// Rebuilds ParameterList and the supported list from Info.Sensors and marks every sensor
        /// unscheduled. The supported list is cleared first, so with no sensors both lists end up
        /// empty and ParametersStringJson keeps its previous value.
        /// </summary>
        protected virtual void updateParametersConfig()
        {
            this.SupportedParametersList.Clear();

            ParameterList = new List<VehParameter>();

            if (Info.Sensors == null)
                return;

            for (int i = 0; i < Info.Sensors.Count; i++)
            {
                VehParameter vehParam = new VehParameter()
                {
                    ParamNum = (Info.System == "Generic Powertrain" || Info.System == "Generic OBD-II")? AE_Defines.LookUpOBDIIParameterNumber(Info.Sensors[i].Name) : (short)i,
                    HexPid = "0x" + ((short)i).ToString("X"),
                    ParentPid = (short)i,
                    DisplayType = "num",
                    EnglishUnit = Info.Sensors[i].ImperialUnit,
                    DisplayUnits = Info.Sensors[i].DisplayUnits,
                    SiUnit = Info.Sensors[i].SiUnit,
                    MinValue = Info.Sensors[i].Min,
                    MaxValue = Info.Sensors[i].Max,
                    MinRange = Info.Sensors[i].Min,
                    MaxRange = Info.Sensors[i].Max,
                    DataLength = 1,
                    Scaling = 1.0f,
                    DisplayName = Info.Sensors[i].Name,
                    ShortName = Info.Sensors[i].Name,
                    Name = Info.Sensors[i].Name,
                    Priority = 1,
                    Precision = 3
                };

                Info.Sensors[i].IsScheduled = false;

                SupportedParametersList.Add((short)Info.Sensors[i].Pid);
                ParameterList.Add(vehParam);
            }

            ParametersStringJson = JsonConvert.SerializeObject(ParameterList);
        }
        #endregion

        #region Performance test
        /// <summary>
        /// Restarts cleanly if a test is already running, resets the counters and redirects every
        /// sensor push to the timing counter. Then it activates the first sensor whose name
        /// contains "RPM". If no sensor name contains "RPM", nothing is activated, and no updates
        /// arrive to be counted.
        /// </summary>
        public override void StartPerformanceTest()
        {
            if (_testRunning)
                StopPerformanceTest();

            AE_Client.OnSensorUpdate = (o,s) => { TestSensorUpdatedReceived(); };

            _testRunning = true;
            _testAvg = 0;
            _testCalls = 0;
            _testThen = DateTime.Now;

            _performanceTest = new Task(() =>
            {
                while (_testCalls < _testSampleSize)
                {
                    string command;
                    ReadCommandResp(out command);
                    TestSensorUpdatedReceived();
                }
            });

            for(int i = 0; i < Info.Sensors.Count; ++i)
            {
                if(Info.Sensors[i].Name.Contains("RPM"))
                {
                    ActivateSensor((short)i);
                    break;
                }
            }
        }

        /// <summary>
        /// Clears the running flag before stopping the sensors, so updates still in flight are no
        /// longer counted. It also reports completion and restores the normal sensor handler.
        /// </summary>
        public override void StopPerformanceTest()
        {
            _testRunning = false;
            StopSensorScanning();
            finishedCallback(this, new EventArgs());
            AE_Client.OnSensorUpdate = SensorUpdatedReceived;
        }

        private async void TestSensorUpdatedReceived()
        {
            await Task.Run(() =>
            {
                bool finished;
                // Updates are counted one at a time, so concurrent updates neither lose a count
                // nor stop the test twice.
                lock (_testLock)
                {
                    double ms = DateTime.Now.Subtract(_testThen).TotalMilliseconds;
                    _testThen = DateTime.Now;
                    _testCalls++;
                    // This is an incremental mean. With an average of 10 ms after 2 calls and a
                    // third interval of 40 ms, it gives 10*2/3 + 40/3 = 20 ms.
                    _testAvg = _testAvg * (_testCalls - 1) / (_testCalls) + ms / _testCalls;
                    performanceCallback(this, _testAvg);
                    // Exactly one call sees the count reach _testSampleSize, so the test is
                    // stopped only once. The stop runs outside the lock because it sends commands
                    // and waits for their replies.
                    finished = _testCalls == _testSampleSize;
                }

                if (finished)
                {
                    StopPerformanceTest();
                }
            });
        }

        #endregion
    }
}
