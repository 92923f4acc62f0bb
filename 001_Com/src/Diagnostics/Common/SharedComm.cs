/*
 * Sits between the web-style screen and one vehicle adapter connection, running each adapter call
 * on a thread-pool task and pushing results back as named JavaScript calls with JSON payloads. A
 * single shared instance holds the connection, a connected flag and one timer. After a successful
 * connect the timer polls vehicle status every two seconds, and switching to live sensors re-arms
 * it to run a command list much more often and stream the results. Adapters of the
 * ADVehicleConnectionAE kind take a separate path: sensor values arrive through callbacks
 * registered in AE_Setup rather than through the timer, and each YMME, product line, transmission
 * or transfer case choice triggers a refreshed system list. One lock object is shared by the timer
 * tick, the polled sensor start and cancel paths, and teardown, so the command list and timer are
 * not swapped while a poll holds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VehicleConnectivity;
using VehicleConnectivity.Util;
using VehicleConnectivity.Defines;
using Newtonsoft.Json;
using System.Threading;
using VehicleConnectivity.DiagLayer;
using VehicleConnectivity.BelroVio;
using VehicleConnectivity.Commands;

namespace Diagnostics.Common
{
    public class SharedComm
    {
        #region Attributes

        /// <summary>
        /// Created lazily by Instance and cleared by resetSelf, so the next access after a reset
        /// starts with no connection, no timer and VehicleConnected false.
        /// </summary>
        private static SharedComm _instance;

        /// <summary>
        /// Commands polled in Sensors mode. StartSensorScanning builds it under _updateLock and
        /// CancelSensorScanning sets it to null, which is why the tick checks it before use.
        /// </summary>
        private DataList _sensorList;

        /// <summary>
        /// Exists only between a successful ConnectToVehicle and KillTimer. The methods that retime
        /// it test for null first, so retiming before a connect or after teardown does nothing.
        /// </summary>
        private System.Threading.Timer _updateTimer;
        /// <summary>
        /// Period in milliseconds for status polling. It is used both when the timer is created and
        /// whenever scanning returns to status mode.
        /// </summary>
        private int _updateInterval = 2000;
        /// <summary>
        /// Picks what each tick does. None makes the tick fall into the default branch and return
        /// without touching the adapter.
        /// </summary>
        private UpdateType _updateType;

        /// <summary>
        /// Held by the tick, by the polled sensor start and cancel paths, and by Disconnect and
        /// KillConnection, so the adapter is not stopped or given a new command list while a tick
        /// is using it.
        /// </summary>
        private object _updateLock;
        /// <summary>
        /// Set at the start of a tick and cleared at its end. A tick that fires while the previous
        /// one is still awaiting returns at once, so at a 40 ms period slow adapter reads are
        /// skipped rather than queued.
        /// </summary>
        private bool _updateInProgress;
        /// <summary>
        /// Raised by AE_ReceiveError before it tears down and lowered only when KillConnection
        /// finishes, so a burst of connection errors from the adapter reports the drop once.
        /// </summary>
        private bool _disconnecting;
        /// <summary>
        /// Sensor indices last activated by StartSensorScanning on an ADVehicleConnectionAE
        /// adapter. StartSensorScanning deactivates exactly these before activating a new set, and
        /// CancelSensorScanning forgets them.
        /// </summary>
        private List<short> _activeAESensors;

        #endregion

        #region Properties

        /// <summary>
        /// Hands out the one shared object and creates it on first access; every screen call works
        /// against this instance's connection and timer.
        /// </summary>
        public static SharedComm Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SharedComm();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Tears down the current connection on a worker task, then drops the instance so the next
        /// Instance call builds a fresh object with empty state.
        /// </summary>
        public static void resetSelf()
        {
            if (_instance != null)
            {
                Task.Run(() =>
                {
                    _instance.KillConnection().Wait();
                }).Wait();
            }


            _instance = null;
        }

        /// <summary>
        /// None stops polled work, Status polls vehicle parameters, and Sensors runs _sensorList on
        /// each tick.
        /// </summary>
        public enum UpdateType
        {
            None = 0,
            Status = 1,
            Sensors = 2
        }

        /// <summary>
        /// Every result reaches the screen through CallJavaScript on this property. The connect,
        /// clear and scan methods call it without a null check, so it must be set before they run.
        /// </summary>
        public IUserInterface UserInterface { get; set; }

        public ADVehicleConnection VehicleConnection { get; set; }

        /// <summary>
        /// Null whenever VehicleConnection is not an ADVehicleConnectionAE. GetSensorGraphs,
        /// StartSensorScanning and CancelSensorScanning use that null to choose between the
        /// callback-driven adapter path and the timer-polled path.
        /// </summary>
        public ADVehicleConnectionAE AE_VehicleConnection
        {
            get
            {
                return VehicleConnection as ADVehicleConnectionAE;
            }
        }

        /// <summary>
        /// Set true only after ConnectToVehicle has read the supported PIDs or AE_ConnectToSystem
        /// has succeeded. It is set false by a successful Disconnect or by KillConnection, and most
        /// reads return an empty or false result while it is false.
        /// </summary>
        public bool VehicleConnected { get; protected set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Private, so Instance is the only way in; the lock object must exist before any tick or
        /// teardown can run.
        /// </summary>
        private SharedComm()
        {
            _updateLock = new object();
        }

        #endregion

        #region Instance Methods

        #region Communication

        /// <summary>
        /// Switches ticks back to status polling and restores the two-second due time and period,
        /// if a timer exists.
        /// </summary>
        public void StartStatusUpdates()
        {
            _updateType = UpdateType.Status;
            if (_updateTimer != null) { _updateTimer.Change(_updateInterval, _updateInterval); }
        }

        /// <summary>
        /// Only clears the mode. The timer keeps firing, but each tick returns without reading the
        /// adapter.
        /// </summary>
        public void StopStatusUpdates()
        {
            _updateType = UpdateType.None;
        }

        /// <summary>
        /// Timer callback, run on a thread-pool thread each period. The adapter work runs in
        /// another task under _updateLock, so it does not overlap sensor-list changes or teardown.
        /// In Status mode, a device-not-connected result from UpdateVehicleParameters triggers
        /// ConnectionDropped. In Sensors mode the list is executed and its results are pushed to
        /// receiveSensorData.
        /// </summary>
        private async void OnTimerUpdate(object state)
        {
            // Drops this tick if the previous one has not finished, which is common at the 40 ms
            // sensor period.
            if (_updateInProgress) { return; }

            _updateInProgress = true;

            await Task.Run(() => {
                lock (_updateLock)
                {
                    // Covers ticks that arrive after the connection has been marked down but
                    // before the timer has been disposed.
                    if (VehicleConnection == null || !VehicleConnected)
                    {
                        _updateInProgress = false;
                        return;
                    }

                    int errorCode;
                    string jsonResult;
                    switch (_updateType)
                    {
                        case UpdateType.Status:
                            errorCode = VehicleConnection.UpdateVehicleParameters();
                            // ConnectionDropped runs while this lock is held. Its KillConnection
                            // queues the teardown on another task, and that task waits for this
                            // tick to release the lock.
                            if (errorCode == Error.ERR_DEVICE_NOT_CONNECTED.Code) { ConnectionDropped(); }
                            break;
                        case UpdateType.Sensors:
                            if (_sensorList != null)
                            {
                                // Failures while executing or reporting are swallowed, so one bad
                                // read does not end the stream; the next tick simply tries again.
                                try
                                {
                                    VehicleConnection.executeCommands(_sensorList);
                                    // Results are serialized right after execution, still under
                                    // the lock, so a concurrent StartSensorScanning cannot swap
                                    // the list between the read and the send.
                                    jsonResult = _sensorList.Results.ToString();
                                    // Any list interval above 300 is pulled down to 100. For
                                    // example, an interval of 500 becomes 100 after the first
                                    // tick, while 250 is left as is.
                                    if (_sensorList.UpdateTimeInterval > 300)
                                    { _sensorList.UpdateTimeInterval = 100; }
                                    UserInterface.CallJavaScript("receiveSensorData", jsonResult);
                                }
                                catch (Exception ex)
                                {
                                    // eat
                                }
                            }
                            break;
                        // Also reached for None. The return leaves only the inner lambda, so the
                        // flag is still cleared below.
                        default: return;
                    }
                }
            });

            // Runs after every tick, including the early returns inside the lambda; this is what
            // lets the next tick through.
            _updateInProgress = false;
        }

        /// <summary>
        /// Runs the whole connect sequence on a worker task and reports in two stages: connected
        /// with the VIN as soon as the adapter link is up, then supportedPids once the supported
        /// list is read. Only after both succeed are the timer created, VehicleConnected set and
        /// status polling started. A failure at either stage reports connectionFailed with the
        /// error code, so the screen can receive connected followed by connectionFailed. The
        /// callback gets true or false exactly once.
        /// </summary>
        public async void ConnectToVehicle(Action<bool> _successCallback = null)
        {
            Action _httpDelegate = () =>
            {
                // Stays ERR_FAILED when no connection object is set, which leads straight to
                // connectionFailed.
                int errorCode = Error.ERR_FAILED.Code;
                Dictionary<string, object> vinMap = new Dictionary<string, object>();
                string jsonResult = null;

                if (VehicleConnection != null) { errorCode = VehicleConnection.VehicleConnectSequence(); }

                if (errorCode == Error.SUCCESS.Code)
                {
                    vinMap.Add("vin", VehicleConnection.VIN);
                    jsonResult = Utilities.MapToJSON(vinMap);
                    UserInterface.CallJavaScript("connected", jsonResult);

                    errorCode = VehicleConnection.SetSupportedOBDPids();
                    if (errorCode == Error.SUCCESS.Code)
                    {
                        vinMap = new Dictionary<string, object>();
                        vinMap.Add("pids", VehicleConnection.SupportedParametersList);
                        jsonResult = Utilities.MapToJSON(vinMap);
                        UserInterface.CallJavaScript("supportedPids", jsonResult);

                        // The first tick is due after _updateInterval, 2000 ms, by which time
                        // VehicleConnected below has been set.
                        _updateTimer = new System.Threading.Timer(new TimerCallback(OnTimerUpdate), null, _updateInterval, _updateInterval);
                        VehicleConnected = true;
                        StartStatusUpdates();
                        if (_successCallback != null) { _successCallback(true); }
                    }

                }

                // Also catches a failed SetSupportedOBDPids, because errorCode was overwritten by
                // that call.
                if (errorCode != Error.SUCCESS.Code)
                {
                    vinMap = new Dictionary<string, object>();
                    vinMap.Add("error", errorCode);

                    jsonResult = Utilities.MapToJSON(vinMap);
                    UserInterface.CallJavaScript("connectionFailed", jsonResult);
                    if (_successCallback != null) { _successCallback(false); }
                }
            };

            await Task.Run(_httpDelegate);
        }

        /// <summary>
        /// Reports only failures. It sends codesNotCleared when there is no live connection or the
        /// adapter answers ERR_CODES_NOT_CLEARED or ERR_FAILED, and codesNotClearedConditions for
        /// that specific error. A successful clear, or any other code, sends nothing to the screen.
        /// </summary>
        public async void ClearTroubleCodes()
        {
            Action _httpDelegate = () =>
            {
                if (VehicleConnection == null || !VehicleConnected)
                {
                    UserInterface.CallJavaScript("codesNotCleared", null);
                    return;
                }

                int errorCode = VehicleConnection.ClearTroubleCodes();

                if (errorCode == Error.ERR_CODES_NOT_CLEARED.Code || errorCode == Error.ERR_FAILED.Code)
                {
                    UserInterface.CallJavaScript("codesNotCleared", null);
                    return;
                }
                else if (errorCode == Error.ERR_CODES_NOT_CLEARED_CONDITIONS.Code)
                {
                    UserInterface.CallJavaScript("codesNotClearedConditions", null);
                }
            };

            await Task.Run(_httpDelegate);
        }

        /// <summary>
        /// Gives false without asking the adapter when there is no live connection; the adapter
        /// call itself runs on a worker thread.
        /// </summary>
        public async Task<bool> GetMIL()
        {
            Func<bool> _mil_callback = () =>
            {
                return (VehicleConnection == null || !VehicleConnected) ? false : VehicleConnection.IsMilActive();
            };

            return await Task.Run(_mil_callback);
        }

        /// <summary>
        /// The empty string for a missing or disconnected connection comes from this check, not
        /// from the adapter.
        /// </summary>
        public async Task<string> GetTroubleCodes()
        {
            Func<string> _tc_callback = () =>
            {
                return (VehicleConnection == null || !VehicleConnected) ? "" : VehicleConnection.GetTroubleCodes();
            };

            return await Task.Run(_tc_callback);
        }

        public async Task<string> GetPendingTroubleCodes()
        {
            Func<string> _ptc_callback = () =>
            {
                return (VehicleConnection == null || !VehicleConnected) ? "" : VehicleConnection.GetPendingTroubleCodes();
            };

            return await Task.Run(_ptc_callback);
        }

        /// <summary>
        /// Unlike the trouble-code and monitor-status reads, this method and the non-continuous
        /// name read return null rather than an empty string when not connected.
        /// </summary>
        public async Task<string> GetContinuousEmissionMonitorNames()
        {
            Func<string> _cemn = () =>
            {
                return (VehicleConnection == null || !VehicleConnected) ? null : VehicleConnection.ContinuousEmissionsMonitors;
            };

            return await Task.Run(_cemn);
        }

        public async Task<string> GetNonContinuousEmissionMonitorNames()
        {
            Func<string> _ncemn = () =>
            {
                return (VehicleConnection == null || !VehicleConnected) ? null : VehicleConnection.NonContinuousEmissionsMonitors;
            };

            return await Task.Run(_ncemn);
        }

        /// <summary>
        /// The connection check runs on the caller's thread before any task starts, so a
        /// disconnected call completes synchronously with an empty string.
        /// </summary>
        public async Task<string> GetStatusOfContinuousMonitors()
        {
            if (VehicleConnection == null || !VehicleConnected) { return ""; }

            Func<string> _scm = () =>
            {
                return VehicleConnection.GetStatusOfContinuousMonitors();
            };

            return await Task.Run(_scm);
        }

        public async Task<string> GetStatusOfNonContinuousMonitors()
        {
            Func<string> _sncm = () =>
            {
                return (VehicleConnection == null || !VehicleConnected) ? "" : VehicleConnection.GetStatusOfNonContinuousMonitors();
            };

            return await Task.Run(_sncm);
        }

        /// <summary>
        /// Builds the list of graph widgets for the screen as JSON. For an ADVehicleConnectionAE
        /// adapter the widgets come from the adapter's sensor list, grouped by sensor group with at
        /// most four graphs per widget. Otherwise a fixed set of named widgets is built from PID
        /// lists, keeping only PIDs the vehicle reports as supported. Returns an empty string when
        /// there is no connection object; VehicleConnected is not checked.
        /// </summary>
        public async Task<string> GetSensorGraphs()
        {
            Func<string> _graph_callback = null;
            string jsonResult = "";

            if (VehicleConnection == null) { return jsonResult; }

            if (AE_VehicleConnection != null)
            {
                ADVehicleConnectionAE aeConnection = VehicleConnection as ADVehicleConnectionAE;
                if (aeConnection == null) { return ""; }

                Func<string> _ae_graph_callback = () =>
                {
                    int widgetId = 1;
                    Widget widget = null;
                    List<Widget> widgets = new List<Widget>();
                    // Maps a sensor group to the index of its newest widget and to the suffix
                    // letter for the group's next overflow widget.
                    Dictionary<string, KeyValuePair<int, int>> groups = new Dictionary<string, KeyValuePair<int, int>>();
                    DisplayParameter param;

                    foreach (OemSensor sensor in aeConnection.Info.Sensors)
                    {
                        // Sensors reported in these four units are never added to any widget.
                        if (string.Equals(sensor.ImperialUnit, "Bit") || string.Equals(sensor.ImperialUnit, "HEX") ||
                            string.Equals(sensor.ImperialUnit, "ASCII") || string.Equals(sensor.ImperialUnit, "Status"))
                        {
                            continue;
                        }

                        if (groups.ContainsKey(sensor.Group))
                        {
                            // Only the group's newest widget is checked. Once it has four graphs a
                            // new widget is opened, so earlier full widgets are not revisited.
                            if (widgets[groups[sensor.Group].Key].Graphs.Count < 4)
                            {
                                widget = widgets[groups[sensor.Group].Key];
                            }
                            else
                            {
                                // Overflow widget named with the group and a letter: the second
                                // widget of a group named Engine is "Engine B", the third "Engine
                                // C".
                                widget = new Widget()
                                {
                                    WidgetId = widgetId,
                                    Name = sensor.Group + " " + (char)groups[sensor.Group].Value,
                                    UpdateInterval = 200,
                                    Gauges = new List<DisplayParameter>(),
                                    Graphs = new List<DisplayParameter>()
                                };
                                // Points the group at the widget about to be appended and advances
                                // the letter; for example, (0, 'B') becomes (3, 'C') when three
                                // widgets already exist.
                                groups[sensor.Group] = new KeyValuePair<int, int>(widgets.Count, groups[sensor.Group].Value + 1);
                                widgets.Add(widget);
                                widgetId++;
                            }
                        }
                        else
                        {
                            widget = new Widget()
                            {
                                WidgetId = widgetId,
                                Name = sensor.Group,
                                UpdateInterval = 200,
                                Gauges = new List<DisplayParameter>(),
                                Graphs = new List<DisplayParameter>()
                            };
                            // The first widget of a group carries no letter, so the first overflow
                            // widget is labelled B.
                            groups.Add(sensor.Group, new KeyValuePair<int, int>(widgets.Count, 'B'));
                            widgets.Add(widget);
                            widgetId++;
                        }

                        param = new DisplayParameter();
                        param.Pid = sensor.Pid;
                        param.DisplayType = "num";
                        param.ImperialUnit = sensor.ImperialUnit;
                        param.SIUnit = sensor.SiUnit;
                        param.Units = sensor.DisplayUnits;
                        param.MinRange = sensor.Min;
                        param.MaxRange = sensor.Max;
                        // One tenth of the range; a sensor with Min 0 and Max 100 gets a scaling
                        // of 10.
                        param.Scaling = (param.MaxRange - param.MinRange) / 10f;
                        param.DisplayName = sensor.Name;
                        param.Name = sensor.Name;
                        param.Precision = 2;
                        widget.Graphs.Add(param);
                    }

                    return JsonConvert.SerializeObject(widgets);
                };

                jsonResult = await Task.Run(_ae_graph_callback);
            }
            else
            {
                _graph_callback = () =>
                {
                    List<Widget> widgets = new List<Widget>();
                    Widget iterWidget = null;

                    // Each group gets the same two gauge PIDs and its own graph PIDs. CreateWidget
                    // drops unsupported PIDs, and a widget is kept only if at least one graph
                    // survives. Ids come from widgets.Count + 1, so they stay consecutive: if the
                    // first group has no supported graphs, the second group becomes widget 1.
                    iterWidget = CreateWidget(widgets.Count + 1, "Fuel Trim", new short[] { 12, 5 }, new short[] { 7, 9, 6, 8 });
                    if (iterWidget.Graphs.Count > 0) { widgets.Add(iterWidget); }

                    iterWidget = CreateWidget(widgets.Count + 1, "Temperature/Pressure", new short[] { 12, 5 }, new short[] { 70, 51 });
                    if (iterWidget.Graphs.Count > 0) { widgets.Add(iterWidget); }

                    iterWidget = CreateWidget(widgets.Count + 1, "O2 Sensor Bank 1", new short[] { 12, 5 }, new short[] { 273, 274, 275, 276, 529, 530, 531, 532 });
                    if (iterWidget.Graphs.Count > 0) { widgets.Add(iterWidget); }

                    iterWidget = CreateWidget(widgets.Count + 1, "O2 Sensor Bank 2", new short[] { 12, 5 }, new short[] { 289, 290, 291, 292, 545, 546, 547, 548 });
                    if (iterWidget.Graphs.Count > 0) { widgets.Add(iterWidget); }

                    iterWidget = CreateWidget(widgets.Count + 1, "O2 Sensor Bank 3", new short[] { 12, 5 }, new short[] { 305, 306, 561, 562 });
                    if (iterWidget.Graphs.Count > 0) { widgets.Add(iterWidget); }

                    iterWidget = CreateWidget(widgets.Count + 1, "O2 Sensor Bank 4", new short[] { 12, 5 }, new short[] { 321, 322, 577, 578 });
                    if (iterWidget.Graphs.Count > 0) { widgets.Add(iterWidget); }

                    iterWidget = CreateWidget(widgets.Count + 1, "O2 Current Sensor Bank 1", new short[] { 12, 5 }, new short[] { 785, 786, 787, 788 });
                    if (iterWidget.Graphs.Count > 0) { widgets.Add(iterWidget); }

                    iterWidget = CreateWidget(widgets.Count + 1, "O2 Current Sensor Bank 2", new short[] { 12, 5 }, new short[] { 801, 802, 803, 804 });
                    if (iterWidget.Graphs.Count > 0) { widgets.Add(iterWidget); }

                    iterWidget = CreateWidget(widgets.Count + 1, "O2 Current Sensor Bank 3", new short[] { 12, 5 }, new short[] { 817, 818 });
                    if (iterWidget.Graphs.Count > 0) { widgets.Add(iterWidget); }

                    iterWidget = CreateWidget(widgets.Count + 1, "O2 Current Sensor Bank 4", new short[] { 12, 5 }, new short[] { 833, 834 });
                    if (iterWidget.Graphs.Count > 0) { widgets.Add(iterWidget); }

                    iterWidget = CreateWidget(widgets.Count + 1, "EGR/Evaporative Purge", new short[] { 12, 5 }, new short[] { 44, 46 });
                    if (iterWidget.Graphs.Count > 0) { widgets.Add(iterWidget); }

                    iterWidget = CreateWidget(widgets.Count + 1, "Throttle/Air Flow", new short[] { 12, 5 }, new short[] { 17, 16 });
                    if (iterWidget.Graphs.Count > 0) { widgets.Add(iterWidget); }

                    iterWidget = CreateWidget(widgets.Count + 1, "Fuel Pressure", new short[] { 12, 5 }, new short[] { 50, 10 });
                    if (iterWidget.Graphs.Count > 0) { widgets.Add(iterWidget); }

                    iterWidget = CreateWidget(widgets.Count + 1, "Intake Air/Fuel", new short[] { 12, 5 }, new short[] { 15, 16 });
                    if (iterWidget.Graphs.Count > 0) { widgets.Add(iterWidget); }

                    return JsonConvert.SerializeObject(widgets);
                };

                jsonResult = await Task.Run(_graph_callback);
            }

            return jsonResult;
        }

        /// <summary>
        /// Filters both PID lists against VehicleConnection.SupportedParametersList, so it needs
        /// the connection and the supported list that ConnectToVehicle read. Gauges are built even
        /// when no graph survives; the caller then discards the widget. Each kept PID becomes a
        /// DisplayParameter from ObdParameters.ParamInfo, in the order given.
        /// </summary>
        private Widget CreateWidget(int id, string name, short[] gaugeList, short[] graphList)
        {
            Widget iterWidget = new Widget()
            {
                WidgetId = id,
                Name = name,
                UpdateInterval = 200,
                Gauges = new List<DisplayParameter>(),
                Graphs = new List<DisplayParameter>()
            };

            foreach (short pid in gaugeList)
            {
                if (VehicleConnection.SupportedParametersList.Contains(pid))
                {
                    iterWidget.Gauges.Add(new DisplayParameter(ObdParameters.ParamInfo[pid]));
                }
            }

            foreach (short pid in graphList)
            {
                if (VehicleConnection.SupportedParametersList.Contains(pid))
                {
                    iterWidget.Graphs.Add(new DisplayParameter(ObdParameters.ParamInfo[pid]));
                }
            }

            return iterWidget;
        }

        /// <summary>
        /// Parses the JSON PID list on a worker thread and hands it to the list overload. Because
        /// that overload is async void, this method does not wait for scanning to start. Nothing
        /// happens when not connected.
        /// </summary>
        public async void StartSensorScanning(string pids)
        {
            Action _btThreadDelegate = () =>
            {
                if (VehicleConnection != null && VehicleConnected)
                {
                    List<short> pidList = VehicleConnection.GetPidListFromJsonString(pids);
                    StartSensorScanning(pidList);
                }
            };

            await Task.Run(_btThreadDelegate);
        }

        /// <summary>
        /// Waits 50 ms, then switches what is streamed. On an ADVehicleConnectionAE adapter it
        /// deactivates the previous set of sensors, activates the new ones and records them;
        /// results then arrive through AE_ReceiveSensor. Otherwise it builds a DataList from the
        /// PIDs and re-arms the timer in Sensors mode to tick after 200 ms and then every 40 ms.
        /// </summary>
        public async void StartSensorScanning(List<short> pidList)
        {
            Action _switchSensors = () =>
            {
                // Deactivating first means an empty pidList deactivates the previous set and
                // activates nothing.
                if (_activeAESensors != null)
                {
                    foreach (short index in _activeAESensors)
                    {
                        AE_VehicleConnection.DeactivateSensor(index);
                    }

                    _activeAESensors = null;
                }

                // Always starts a fresh list here, because any previous list was cleared just
                // above.
                if (_activeAESensors == null) { _activeAESensors = new List<short>(); }
                foreach (short index in pidList)
                {
                    AE_VehicleConnection.ActivateSensor(index);
                    _activeAESensors.Add(index);
                }
            };

            await Task.Delay(50);
            if (AE_VehicleConnection != null)
            {
                await Task.Run(_switchSensors);
            }
            else
            {
                Action _l_callback = () =>
                {
                    List<Command> commands;

                    if (VehicleConnection != null && VehicleConnected)
                    {
                        // The list, mode and timer change together under the lock, so a tick sees
                        // either the old setup or the new one, never a mix.
                        lock (_updateLock)
                        {
                            commands = VehicleConnection.GetCommandsForDataList(pidList);
                            _sensorList = new DataList(commands, 1000 * 20);

                            _updateType = UpdateType.Sensors;
                            // The first sensor tick comes after 200 ms and then every 40 ms,
                            // compared with 2000 ms for status polling.
                            if (_updateTimer != null) { _updateTimer.Change(200, 40); }
                        }
                    }
                };

                await Task.Run(_l_callback);
            }
        }

        /// <summary>
        /// Undoes StartSensorScanning for whichever path is active. On an ADVehicleConnectionAE
        /// adapter, all sensor scanning stops and the recorded set is forgotten. Otherwise the
        /// timer returns to status mode at the two-second rate and the command list is dropped.
        /// </summary>
        public async void CancelSensorScanning()
        {
            if (AE_VehicleConnection != null)
            {
                Action _a_callback = () =>
                {
                    AE_VehicleConnection.StopSensorScanning();
                    _activeAESensors = null;
                };

                await Task.Run(_a_callback);
            }
            else
            {
                Action _l_callback = () =>
                {
                    if (VehicleConnection != null && VehicleConnected)
                    {
                        lock (_updateLock)
                        {
                            _updateType = UpdateType.Status;
                            _sensorList = null;

                            if (_updateTimer != null) { _updateTimer.Change(_updateInterval, _updateInterval); }
                        }
                    }
                };

                await Task.Run(_l_callback);
            }
        }

        /// <summary>
        /// Waits for the adapter's freeze-frame read to complete before asking whether the frame
        /// holds data. The loop counts from 10 down to 1 and sleeps 200 ms each time FFRead is
        /// still false, so it gives up after about 2 seconds and then asks anyway.
        /// </summary>
        public async Task<bool> FreezeFrameDataPresent(int frameNumber)
        {
            Func<bool> _ffdp = () =>
            {
                if (VehicleConnection == null || !VehicleConnected) { return false; }
                for (byte ii = 0x0A; !VehicleConnection.FFRead && ii > 0; ii--) { Task.Delay(200).Wait(); }
                return VehicleConnection.IsFreezeFrameDataPresent(frameNumber);
            };
            return await Task.Run(_ffdp);
        }

        /// <summary>
        /// Uses the same wait of about 2 seconds at most before reading. Returns the text "No Data"
        /// rather than an empty string when not connected.
        /// </summary>
        public async Task<string> ReadFreezeFrameData(int frameNumber)
        {
            Func<string> _ffd_callback = () =>
            {
                if (VehicleConnection == null || !VehicleConnected) { return "No Data"; }
                for (byte ii = 0x0A; !VehicleConnection.FFRead && ii > 0; ii--) { Task.Delay(200).Wait(); }
                return VehicleConnection.ReadObdFreezeFrameData(frameNumber);
            };

            return await Task.Run(_ffd_callback);
        }

        /// <summary>
        /// Graceful disconnect that returns the adapter's error code. Polling is set to None first
        /// so ticks stop touching the adapter; then communications are stopped under the lock. Only
        /// when that succeeds is the connection marked down and the timer disposed. On failure the
        /// connection stays marked up with an idle timer. Returns SUCCESS when nothing was
        /// connected.
        /// </summary>
        public async Task<int> Disconnect()
        {
            Func<int> _d_callback = () =>
            {
                StopStatusUpdates();

                int errorCode = Error.SUCCESS.Code;
                lock (_updateLock)
                {
                    if (VehicleConnection != null && VehicleConnected)
                    {
                        errorCode = VehicleConnection.StopCommunications();
                        if (errorCode == Error.SUCCESS.Code)
                        {
                            VehicleConnected = false;
                            KillTimer();
                        }
                    }
                }

                return errorCode;
            };

            return await Task.Run(_d_callback);
        }

        /// <summary>
        /// Unconditional teardown used for drops and resets. Under the lock it stops communications
        /// without checking the result, marks the connection down and disposes the timer.
        /// _disconnecting is cleared only after that task finishes, which re-enables drop handling
        /// in AE_ReceiveError.
        /// </summary>
        public async Task KillConnection()
        {
            Action _kc_callback = () =>
            {
                StopStatusUpdates();

                lock (_updateLock)
                {
                    if (VehicleConnection != null)
                    {
                        VehicleConnection.StopCommunications();
                    }

                    VehicleConnected = false;
                    KillTimer();
                }
            };

            await Task.Run(_kc_callback);

            _disconnecting = false;
        }

        private void KillTimer()
        {
            if (_updateTimer != null)
            {
                // Pushes the next tick far out before disposing, so no new tick is scheduled while
                // disposal runs. Setting the field to null makes the retiming calls skip the timer
                // afterwards.
                _updateTimer.Change(1000000, 1000000);
                _updateTimer.Dispose();
                _updateTimer = null;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Reports connectionDropped and tears down only while marked connected. KillConnection
        /// then clears the flag, so another device-not-connected result after the teardown stays
        /// silent.
        /// </summary>
        private void ConnectionDropped()
        {
            if (VehicleConnected)
            {
                UserInterface.CallJavaScript("connectionDropped", null);
                KillConnection();
            }
        }

        #endregion

        #region BelroVio

        #region Communication

        /// <summary>
        /// Applies the adapter's default settings on a worker thread. On success it reports
        /// aeConnectedDevice with the current and available interface, initialization and unit
        /// choices; on failure it reports connectionFailed with the error code. On success it also
        /// registers AE_ReceiveSensor and AE_ReceiveError as the adapter's callbacks, which the
        /// sensor streaming and drop handling below depend on. errCode and jsonResult are set
        /// inside the task and read after the await.
        /// </summary>
        public async void AE_Setup()
        {
            int errCode = Error.ERR_FAILED.Code;
            string jsonResult = null;

            Action _aes_callback = () =>
            {
                Dictionary<string, object> setupMap;

                if (AE_VehicleConnection != null)
                {
                    errCode = AE_VehicleConnection.ApplyDefaultSettings();
                }

                setupMap = new Dictionary<string, object>();
                if (errCode == Error.SUCCESS.Code)
                {
                    setupMap.Add("interfaceType", AE_VehicleConnection.Info.InterfaceType);
                    setupMap.Add("initType", AE_VehicleConnection.Info.InitializationType);
                    setupMap.Add("units", AE_VehicleConnection.Info.Units);

                    setupMap.Add("interfaceTypeList", AE_VehicleConnection.Info.InterfaceTypeList);
                    setupMap.Add("initTypeList", AE_VehicleConnection.Info.InitializationsTypeList);
                    setupMap.Add("unitsList", AE_VehicleConnection.Info.UnitList);

                    AE_VehicleConnection.OnSensorResult = AE_ReceiveSensor;
                    AE_VehicleConnection.OnReceiveError = AE_ReceiveError;
                }
                else
                {
                    setupMap.Add("error", errCode);
                }
                jsonResult = Utilities.MapToJSON(setupMap);
            };

            await Task.Run(_aes_callback);

            if (errCode == Error.SUCCESS.Code)
            {
                UserInterface.CallJavaScript("aeConnectedDevice", jsonResult);
            }
            else
            {
                UserInterface.CallJavaScript("connectionFailed", jsonResult);
            }
        }

        /// <summary>
        /// Forwards the choice on a worker thread and reports nothing back; the initialization,
        /// units and VIN setters below work the same way.
        /// </summary>
        public async void AE_SetInterface(string type)
        {
            Action _btThreadDelegate = () =>
            {
                if (AE_VehicleConnection != null)
                {
                    AE_VehicleConnection.SetInterface(type);
                }
            };

            await Task.Run(_btThreadDelegate);
        }

        public async void AE_SetInitialization(string type)
        {
            Action _btThreadDelegate = () =>
            {
                if (AE_VehicleConnection != null)
                {
                    AE_VehicleConnection.SetInitialization(type);
                }
            };

            await Task.Run(_btThreadDelegate);
        }

        public async void AE_SetUnits(string type)
        {
            Action _btThreadDelegate = () =>
            {
                if (AE_VehicleConnection != null)
                {
                    AE_VehicleConnection.SetUnits(type);
                }
            };

            await Task.Run(_btThreadDelegate);
        }

        public async void AE_SetVIN(string vin)
        {
            Action _btThreadDelegate = () =>
            {
                if (AE_VehicleConnection != null)
                {
                    AE_VehicleConnection.SetVIN(vin);
                }
            };

            await Task.Run(_btThreadDelegate);
        }

        /// <summary>
        /// Maps the YMME string, and an optional VIN, onto the adapter's vehicle data. It then
        /// reports the current product line, transmission and transfer case together with their
        /// option lists. A missing list is sent empty, and a list holding only the entry "All" is
        /// also sent empty: ["All"] becomes [], while ["All", "X"] is sent unchanged. The system
        /// list is refreshed afterwards whether the mapping succeeded or not.
        /// </summary>
        public async void AE_SetYMME(string ymme, string vin = "")
        {
            string jsonResult = null;
            int errorCode = Error.ERR_FAILED.Code;

            Func<string> _btThreadDelegate = () =>
            {
                Dictionary<string, object> mapping = new Dictionary<string, object>();

                if (AE_VehicleConnection != null)
                {
                    errorCode = AE_VehicleConnection.ShallowMapYmme(ymme, vin);
                }

                if (errorCode == Error.SUCCESS.Code)
                {
                    mapping.Add("productLine", AE_VehicleConnection.Info.ProductLine);
                    mapping.Add("transmission", AE_VehicleConnection.Info.Transmission);
                    mapping.Add("transferCase", AE_VehicleConnection.Info.TransferCase);

                    List<string> pl = AE_VehicleConnection.Info.ProductLineList ?? new List<string>();
                    if (pl.Count == 1 && pl[0] == "All") { pl.Clear(); }

                    List<string> t = AE_VehicleConnection.Info.TransmissionList ?? new List<string>();
                    if (t.Count == 1 && t[0] == "All") { t.Clear(); }

                    List<string> tc = AE_VehicleConnection.Info.TransferCaseList ?? new List<string>();
                    if (tc.Count == 1 && tc[0] == "All") { tc.Clear(); }

                    mapping.Add("productLineList", pl);
                    mapping.Add("transmissionList", t);
                    mapping.Add("transferCaseList", tc);
                }
                else
                {
                    mapping.Add("error", errorCode);
                }

                jsonResult = Utilities.MapToJSON(mapping);

                return jsonResult;
            };

            jsonResult = await Task.Run(_btThreadDelegate);

            if (errorCode == Error.SUCCESS.Code)
            {
                UserInterface.CallJavaScript("aeYmmeSet", jsonResult);
            }
            else
            {
                UserInterface.CallJavaScript("aeYmmeSetFailed", jsonResult);
            }

            AE_UpdateSystems();
        }

        /// <summary>
        /// Each selection setter ends with AE_UpdateSystems, so the screen receives a new
        /// aeUpdateSystems after every change.
        /// </summary>
        public async void AE_SetProductLine(string productLine)
        {
            Action _btThreadDelegate = () =>
            {
                if (AE_VehicleConnection != null)
                {
                    AE_VehicleConnection.SetProductLine(productLine);
                }
            };

            await Task.Run(_btThreadDelegate);

            AE_UpdateSystems();
        }

        /// <summary>
        /// Forwards to AE_SetTransmission without waiting for it.
        /// </summary>
        public void AE_SetTransmision(string transmission)
        {
            AE_SetTransmission(transmission);
        }

        public async void AE_SetTransmission(string transmission)
        {
            Action _btThreadDelegate = () =>
            {
                if (AE_VehicleConnection != null)
                {
                    AE_VehicleConnection.SetTransmission(transmission);
                }
            };

            await Task.Run(_btThreadDelegate);

            AE_UpdateSystems();
        }

        public async void AE_SetTransferCase(string transferCase)
        {
            Action _btThreadDelegate = () =>
            {
                if (AE_VehicleConnection != null)
                {
                    AE_VehicleConnection.SetTransferCase(transferCase);
                }
            };

            await Task.Run(_btThreadDelegate);

            AE_UpdateSystems();
        }

        /// <summary>
        /// Asks the adapter for the VIN and returns it. Returns an empty string when there is no
        /// adapter, when the request fails, or when the adapter reports "Not Reported" in any
        /// letter case.
        /// </summary>
        public async Task<string> AE_RequestVIN()
        {
            Func<string> _rvin_callback = () =>
            {
                string vin = "";

                if (AE_VehicleConnection != null)
                {
                    int errCode = AE_VehicleConnection.RequestVin();
                    if (errCode == Error.SUCCESS.Code)
                    {
                        vin = AE_VehicleConnection.VIN;
                        if (string.Equals(vin, "Not Reported", StringComparison.CurrentCultureIgnoreCase)) { vin = ""; }
                    }
                }

                return vin;
            };

            return await Task.Run(_rvin_callback);
        }

        /// <summary>
        /// Connects to one vehicle system. On success it marks the vehicle connected and sends the
        /// indices of the adapter's sensors as a JSON array; for example, sensors with indices 3
        /// and 7 give [3,7]. On failure, aeConnectSystemFailed receives the bare error code as
        /// text, not JSON.
        /// </summary>
        public async void AE_ConnectToSystem(string system)
        {
            string jsonResult = null;
            int errorCode = Error.ERR_FAILED.Code;

            Action _btThreadDelegate = () =>
            {
                if (AE_VehicleConnection != null)
                {
                    errorCode = AE_VehicleConnection.ConnectToSystem(system);
                }
            };

            await Task.Run(_btThreadDelegate);

            if (errorCode == Error.SUCCESS.Code)
            {
                VehicleConnected = true;

                List<int> indices = new List<int>();
                foreach (OemSensor sensor in AE_VehicleConnection.Info.Sensors)
                {
                    indices.Add(sensor.Index);
                }

                jsonResult = JsonConvert.SerializeObject(indices);
                UserInterface.CallJavaScript("aeConnectedSystem", jsonResult);
            }
            else
            {
                UserInterface.CallJavaScript("aeConnectSystemFailed", errorCode.ToString());
            }
        }

        /// <summary>
        /// Returns the adapter's sensor details unchanged, or an empty string when there is no
        /// adapter; AE_GetActuations follows the same pattern.
        /// </summary>
        public async Task<string> AE_GetSensors()
        {
            Func<string> _btThreadDelegate = () =>
            {
                string jsonResult = "";

                if (AE_VehicleConnection != null)
                {
                    jsonResult = AE_VehicleConnection.GetSensorDetails();
                }

                return jsonResult;
            };

            return await Task.Run(_btThreadDelegate);
        }

        /// <summary>
        /// Only ERR_INVALID_PARAMETERS produces negativeResponse; any other failure, or a missing
        /// adapter, is silent. The sensor is not recorded in _activeAESensors.
        /// </summary>
        public async void AE_ActivateSensor(short index)
        {
            int errCode = Error.ERR_FAILED.Code;

            Action _btThreadDelegate = () =>
            {
                if (AE_VehicleConnection != null)
                {
                    errCode = AE_VehicleConnection.ActivateSensor(index);
                }
            };

            await Task.Run(_btThreadDelegate);

            if (errCode == Error.ERR_INVALID_PARAMETERS.Code)
            {
                UserInterface.CallJavaScript("negativeResponse", null);
            }
        }

        /// <summary>
        /// The adapter's result is discarded, so a failed deactivation is not reported.
        /// </summary>
        public async void AE_DeactivateSensor(short index)
        {
            Action _btThreadDelegate = () =>
            {
                int errCode = Error.ERR_FAILED.Code;

                if (AE_VehicleConnection != null)
                {
                    errCode = AE_VehicleConnection.DeactivateSensor(index);
                }
            };

            await Task.Run(_btThreadDelegate);
        }

        public async void AE_StopAllSensors()
        {
            Action _btThreadDelegate = () =>
            {
                if (AE_VehicleConnection != null)
                {
                    AE_VehicleConnection.StopSensorScanning();
                }
            };

            await Task.Run(_btThreadDelegate);
        }

        public async Task<string> AE_GetActuations()
        {
            Func<string> _btThreadDelegate = () =>
            {
                string jsonResult = "";

                if (AE_VehicleConnection != null)
                {
                    jsonResult = AE_VehicleConnection.GetActuationDetails();
                }

                return jsonResult;
            };

            return await Task.Run(_btThreadDelegate);
        }

        /// <summary>
        /// Activates an actuation with an empty value string.
        /// </summary>
        public void AE_ActivateActuation(short index)
        {
            AE_ActivateActuation(index, "");
        }

        /// <summary>
        /// Unlike AE_ActivateSensor, every non-success result here produces negativeResponse, and
        /// the screen call is made from the worker thread.
        /// </summary>
        public async void AE_ActivateActuation(short index, string value)
        {
            Action _btThreadDelegate = () =>
            {
                int errCode = Error.ERR_FAILED.Code;

                if (AE_VehicleConnection != null)
                {
                    errCode = AE_VehicleConnection.ActivateActuation(index, value);

                    if (errCode != Error.SUCCESS.Code)
                    {
                        UserInterface.CallJavaScript("negativeResponse", null);
                    }
                }
            };

            await Task.Run(_btThreadDelegate);
        }

        /// <summary>
        /// Sends a new value for an actuation. As with the deactivate and stop-all methods below,
        /// the adapter's result is not checked or reported.
        /// </summary>
        public async void AE_UpdateActuation(short index, string value)
        {
            Action _btThreadDelegate = () =>
            {
                if (AE_VehicleConnection != null)
                {
                    AE_VehicleConnection.UpdateActuation(index, value);
                }
            };

            await Task.Run(_btThreadDelegate);
        }

        public async void AE_DeactivateActuation(short index)
        {
            Action _btThreadDelegate = () =>
            {
                if (AE_VehicleConnection != null)
                {
                    AE_VehicleConnection.DeactivateActuation(index);
                }
            };

            await Task.Run(_btThreadDelegate);
        }

        public async void AE_StopAllActuations()
        {
            Action _btThreadDelegate = () =>
            {
                if (AE_VehicleConnection != null)
                {
                    AE_VehicleConnection.StopAllActuations();
                }
            };

            await Task.Run(_btThreadDelegate);
        }

        #endregion

        #region Events

        /// <summary>
        /// Sends the adapter's current system list and selected system to aeUpdateSystems; does
        /// nothing when there is no adapter.
        /// </summary>
        private async void AE_UpdateSystems()
        {
            string jsonResult;

            if (AE_VehicleConnection == null) { return; }

            Func<string> _btThreadDelegate = () =>
            {
                Dictionary<string, object> systemMapping = new Dictionary<string, object>();
                systemMapping.Add("systemList", AE_VehicleConnection.Info.SystemList);
                systemMapping.Add("system", AE_VehicleConnection.Info.System);

                return Utilities.MapToJSON(systemMapping);
            };

            jsonResult = await Task.Run(_btThreadDelegate);
            UserInterface.CallJavaScript("aeUpdateSystems", jsonResult);
        }

        /// <summary>
        /// Adapter callback registered by AE_Setup. Each result becomes a SensorResponse with a
        /// float parsed from NumericValue and a text that falls back to NumericValue when TextValue
        /// is blank. The batch is sent to receiveSensorData, the same screen function the timer
        /// path uses.
        /// </summary>
        private async void AE_ReceiveSensor(SensorResults sensorResults)
        {
            string jsonResult = null;
            Func<string> _btThreadDelegate = () =>
            {
                SensorResponses responseWrapper = new SensorResponses() { Responses = new List<SensorResponse>() };

                float num = 0;
                foreach (SensorResult result in sensorResults.Results)
                {
                    // A failed parse gives 0, not the previous result's value, because TryParse
                    // always sets its out value. NumericValue "N/A" with a blank TextValue gives
                    // Value 0 and TextValue "N/A".
                    float.TryParse(result.NumericValue, out num);

                    responseWrapper.Responses.Add(new SensorResponse()
                    {
                        Index = result.Index,
                        Value = num,
                        TextValue = (string.IsNullOrWhiteSpace(result.TextValue)) ? result.NumericValue : result.TextValue,
                        ErrorCode = "0"
                    });
                }

                jsonResult = JsonConvert.SerializeObject(responseWrapper);
                return jsonResult;
            };

            jsonResult = await Task.Run(_btThreadDelegate);
            UserInterface.CallJavaScript("receiveSensorData", jsonResult);
        }

        /// <summary>
        /// Adapter error callback registered by AE_Setup. Only device-not-connected and
        /// socket-not-connected errors act; every other code is ignored.
        /// </summary>
        private void AE_ReceiveError(int errCode)
        {
            // The flag is raised below and cleared when KillConnection finishes, so errors that
            // arrive during teardown return here.
            if (_disconnecting) { return; }

            if (errCode == Error.ERR_DEVICE_NOT_CONNECTED.Code || errCode == Error.COM_DEVICE_SOCKET_NOT_CONNECTED.Code)
            {
                // hopefully this code doesn't refire if this function is triggered a secondtime due to high volume of errors
                _disconnecting = true;
                UserInterface.CallJavaScript("connectionDropped", null);
                KillConnection();
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
