using System;

namespace Diagnostics.Common
{
    /// <summary>
    /// Names shared by the native layer and the web interface; a value changed here must change on
    /// the other side too, because calls are matched by these exact strings.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Only constants are read from this class, so an instance holds nothing.
        /// </summary>
        public Constants ()
        {
        }

        /// <summary>
        /// Device ids compared against the ids reported by the connection methods.
        /// </summary>
        public class Devices {
            // OBD devices that only support Demo Mode and don't have a PID file are identified by their DeviceId
            public const string DEMO_MODE = "demo_mode";

            // Example of VCDevice that doesn't have a native implementation
            public const string BELROVIO_DEVICE = "AE_Hardware";

        }

        /// <summary>
        /// Names of native methods the web interface can call; each comment describes the callback
        /// and data shape the caller should expect.
        /// </summary>
        public class Methods
        {
            #region VehicleInfo Methods

            // Get Device name
            public const string INFO_DEVICE_NAME = "getDeviceName";

            // Get Build version
            public const string INFO_VERSION = "getVersionName";

            // Get application package name
            public const string INFO_PACKAGE_NAME = "getApplicationPackageName";

            /// <summary>
            /// The method name says it checks a UUID even though the constant is called a token;
            /// keep both names as they stand.
            /// </summary>
            public const string INFO_TOKEN = "isUUIDAvailable";

            /// <summary>
            /// Pairs with INFO_TOKEN and removes the value that INFO_TOKEN checks for.
            /// </summary>
            public const string INFO_CLEAR_TOKEN = "clearUUID";

            #endregion

            #region Connectivity Methods

            // calls onSuccess with data:["deviceId1","deviceId2","deviceId3",...]
            public const string CONN_GET_SUPPORTED_DEVICE_IDS = "getSupportedDeviceIds";

            /// <summary>
            /// Takes one of the ids returned by CONN_GET_SUPPORTED_DEVICE_IDS, so the ids in that
            /// list and the id passed here must match exactly.
            /// </summary>
            public const string CONN_START_CONNECTION_FOR_ID = "startConnectionForId";
            #endregion

            #region VIN Scan Methods

            /// <summary>
            /// Check this before VIN_SCAN_START; the method name mentions bar codes rather than
            /// VIN.
            /// </summary>
            public const string VIN_SCAN_AVAILABLE = "isBarCodeFeatureEnabled";

            /// <summary>
            /// The result is delivered later through JSMethods.VIN_SCAN_RESULT, not as a return
            /// value of this call.
            /// </summary>
            public const string VIN_SCAN_START = "vinStartScan";

            #endregion

            #region Bluetooth Methods

            // Call back when the operation returns
            // calls onSuccess with data:{"available" = "true|false"}
            public const string BT_AVAILABLE = "isBTAvailable";

            // calls onSuccess with data:{"enabled" = "true|false"}
            public const string BT_ENABLED = "isBTEnabled";

            // calls onSuccess with data:{"devices":{["deviceName1":"deviceAddress1","deviceName2":"deviceAddress2",...]}
            public const string BT_GET_PAIRED_DEVICES = "getPairedDevices";

            //calls onSuccess with data: blank
            public const string BT_DEVICE_UNPAIRED = "deviceUnpaired";

            //calls onSuccess with data:{"success"="true|false"}
            public const string BT_START_DEVICE_DISCOVERY = "startDeviceDiscovery";


            // calls onSuccess with data:{"success"="true|false"}
            public const string BT_CANCEL_DEVICE_DISCOVERY = "cancelDeviceDiscovery";

            // calls onSuccess with data:{"paired" = "true|false"}
            public const string BT_IS_DEVICE_PAIRED = "isDevicePaired";

            //calls onSuccess with data:{"success"="true|false"}
            public const string BT_UNPAIR_DEVICE = "unpairDevice";

            //Triggers the BT adapter to enable
            public const string BT_ENABLE_DEVICE = "enableDeviceBluetooth";


            // calls onSuccess with data:{"success"="true|false"}
            public const string DEVICE_RENAME = "renameDevice";

            // calls onSuccess with data:{"success"="true|false"}
            public const string DEVICE_UNNAME = "unnameDevice";

            #endregion

            #region OBDII connection methods

            // calls connectionFailed
            // or calls connectionSuccessful
            public const string OBD_EXE_CONNECT_SEQUENCE = "executeOBDConnectSequence"; // Bool

            // calls void 
            public const string OBD_DISCONNECT = "disconnectCurrentId";

            // calls connectionDropped
            // or calls onSuccess
            // stores codeString and codeTypes in JavaScript
            public const string OBD_GET_DTCS = "getTroubleCodes";

            // calls connectionDropped
            // or calls onSuccess
            // stores pendingCodeString and pendingCodeTypes in JavaScript
            public const string OBD_GET_PENDING_DTCS = "getPendingTroubleCodes";

            // calls connectionDropped
            //  negativeResponse 
            // or calls codesNotCleared or codesClearedUnverified or codesNotClearedConditions or onSuccess
            public const string OBD_CLEAR_CODES = "clearTroubleCodes";

            // calls onSuccess with data:{available (csv list of PIDs synchronous with demoStore in Locals for already supported PIDs) }
            public const string OBD_GET_SENSORS = "getSensors";

            // calls onSuccess with data:@JSON
            //      OR calls onSuccess with data:{"_error": @Error, "message", @String}
            public const string OBD_START_SENSORS = "startSensorScanning";

            // calls void
            public const string OBD_STOP_SENSORS = "cancelSensorScanning"; // blank

            /// <summary>
            /// Continuous and non-continuous monitors each have a status call and a names call;
            /// these four constants are separate values and must not share a string.
            /// </summary>
            public const string OBD_GET_CONTINUOUS_MONITORS_STATUS = "getStatusOfContinuousMonitors";

            /// <summary>
            /// Non-continuous counterpart of OBD_GET_CONTINUOUS_MONITORS_STATUS.
            /// </summary>
            public const string OBD_GET_NONCONTINUOUS_MONITORS_STATUS = "getStatusOfNonContinuousMonitors";

            /// <summary>
            /// Names for the continuous monitors listed by OBD_GET_CONTINUOUS_MONITORS_STATUS.
            /// </summary>
            public const string OBD_GET_CONTINUOUS_MONITOR_NAMES = "getContinuousEmissionMonitorNames";

            /// <summary>
            /// Names for the non-continuous monitors listed by
            /// OBD_GET_NONCONTINUOUS_MONITORS_STATUS.
            /// </summary>
            public const string OBD_GET_NONCONTINUOUS_MONITOR_NAMES = "getNonContinuousEmissionMonitorNames";

            // calls onSuccess with data:{"activeCheckEngine" : "True | False"}
            public const string OBD_MIL_ACTIVE = "isMilActive"; // bool

            // calls onSuccess with data:{"isFreezeFrameData" : "True | False"}
            public const string OBD_FREEZE_FRAME_PRESENT = "isFreezeFrameDataPresent"; // protocol independent

            // calls onSuccess with data:{@0:@2001,...},{@1:@"0103 0C00 0B37",...
            public const string OBD_GET_FREEZE_FRAME_DATA = "readFreezeFrameData"; // protocol independent

            #endregion

            #region BelroVio Connection Methods

            // Calls onSuccess with data:AE_OBD
            //        When device is connected successfully AND is an OBD device.
            // calls onSuccess with data:AE_LOADERS
            //        When device is connected succussfully AND is NOT an OBD device.
            // calls onSuccess with data:AE_Loaders_Upgrade
            //        When device is connected successuflly but the AE Loaders need updating.
            // calls onSuccess with data:AE_OBD_CableID
            //        When device is an OBD device but the OBD Cableid is missing.
            public const string AE_EXE_CONNECT_SEQUENCE = "executeAEConnectSequence";

            #endregion

            #region BelroVio Setup Methods

            // Call back when the operation returns.
            // Calls AE_Set_YMME on success.
            // Calls callback with data:{"_error"="false"} with no params OR with data:{"_error": @Error, "message": @String}
            public const string AE_SET_INTERFACE = "aeSetInterface";

            // Call back when the operation returns
            // Calls callback with data:{"_error"="false"} with no params OR with data:{"_error": @Error, "message": @String}
            public const string AE_SET_INITIALIZATION = "aeSetInitialization";

            // calls onSuccess with data:AE_Auto when auto ymme mode is available
            // calls onSuccess with data:ACTUAL_YMME_JSON when manual mode is supported and auto is not
            // calls onSuccess with data:""{"Systems": @[System], "Sensors": @[Sensor], "MCU": @{System}, "PCU": @{System} , "TCU": @{System}}""
            //    Called when auto mode is possible, but device failed to identify itself. only returned for non-advanced diags
            //
            // calls ERR_DELAY if device seems to be switching modes
            //
            // Call back when the operation fails. Errors are passed in the data
            // field as JSON. Possible errors are:
            // calls onFail with data:AE_VIN_Error if a valid response is not received for 10 seconds.
            // calls onFail with data:AE_MODE06_Error (body contains a two character hex string with the error code) if a mode 06 response could not be received.
            public const string AE_SET_UNITS = "aeSetUnits";

            // Call back when the operation returns
            // calls onSuccess with data:"{....}" - This is VCFrame.AEC.
            public const string AE_GET_VIN = "aeGetVIN";

            // Call back when the operation fails. Errors are passed in the data
            // field as JSON. Possible errors are:
            // PID_FILE_NOT_FOUND
            // VEHICLE_NOT_FOUND_IN_PID_LIBRARY
            //
            // Call back when the operation returns
            // calls onSuccess with data:"{"Ymme":{{YMME}} , "Systems": @[{System}], "Sensors": @[{Sensor}], "MCU": @{System}}" - This is VCFrame.AEC
            public const string AE_APPLY_YMME = "aeApplyYmme";

            // Call back when the operation returns
            // calls onSuccess with data:"{...}"  - This is VCFrame.AEC.
            public const string AE_SET_PRODUCT_LINE = "aeSetProductLine";

            // Call back when the operation returns
            // calls onSuccess with data:"{....}" - This is VCFrame.AEC.
            public const string AE_SET_TRANSMISSION = "aeSetTransmission";

            // Call back when the operation returns.
            // The returned data is the #Connected Systems# formatted AEC frame.
            // In the case of a transfer case change, the data will also include all #Available Sensors#.
            // calls onSuccess
            public const string AE_SET_TRANSFER_CASE = "aeSetTransferCase";

            #endregion

            #region BelroVio Connect System Methods

            // Call back when the operation returns.
            // The returned data is the #Connected Systems# formatted AEC frame.
            // calls onSuccess
            public const string AE_CONNECT_SYSTEM = "aeConnectSystem";

            // Call back when the operation returns
            // Calls onSuccess with data:{"Sensors" : @[ {#Sensors#}, ...]}
            public const string AE_GET_SENSORS = "aeGetSensors";

            // Call back when the operation returns.
            // Calls onSuccess with data:{"_error"="false"} with no params OR with data:{"_error": @Error, "message": @String}
            // calls onSuccess
            public const string AE_ACTIVATE_SENSOR = "aeActivateSensor";

            // Call back when the operation returns
            // Calls onSuccess with data:{"_error"="false"} with no params OR with data:{"_error": @Error, "message": @String}
            // calls onSuccess
            public const string AE_DEACTIVATE_SENSOR = "aeDeactivateSensor";

            // Call back when the operation returns
            // Calls onSuccess with data:{"_error"="false"} with no params OR with data:{"_error": @Error, "message": @String}
            // calls onSuccess
            public const string AE_STOP_ALL_SENSORS = "aeStopAllSensors";

            #endregion

            #region BelroVio Actuation Methods

            // Call back when the operation returns
            // Calls onSuccess with data:{"_error"="false"} with no params OR with data:{"_error": @Error, "message": @String}
            // calls onSuccess with data:"{"Actuations" : @[ {#Actuations#}, ...]}"
            public const string AE_GET_ACTUATIONS = "aeGetActuations";

            // calls success once it starts.
            // calls onFail if it stops before completing.
            public const string AE_ACTIVATE_ACTUATION = "aeActivateActuation";

            // Call back when the operation returns.
            // Calls onSuccess with data:{"_error"="false"} with no params OR with data:{"_error": @Error, "message": @String}
            // calls onSuccess
            public const string AE_UPDATE_ACTUATION = "aeUpdateActuation";

            // Call back when the operation returns.
            // Calls onSuccess with data:{"_error"="false"} with no params OR with data:{"_error": @Error, "message": @String}
            // calls onSuccess
            public const string AE_DEACTIVATE_ACTUATION = "aeDeactivateActuation";

            // Call back when the operation returns
            // Calls onSuccess with data:{"_error"="false"} with no params OR with data:{"_error": @Error, "message": @String}
            // calls onSuccess
            public const string AE_STOP_ALL_ACTUATIONS = "aeStopAllActuations";

            #endregion


        }

        /// <summary>
        /// Names of functions in the web interface that the native side calls. Several values are
        /// the same string: OBD_UPDATE_SENSORS and AE_UPDATE_SENSORS are both "receiveSensorData",
        /// and OBD_VEH_OPERATION_UNSUPPORTED and OPERATION_NOT_SUPPORTED are both
        /// "negativeResponse". AE_VIN also has the same value as Methods.AE_GET_VIN. Changing one
        /// of these strings alone splits a handler that is currently shared.
        /// </summary>
        public class JSMethods
        {

            #region OBDII Methods

            // Called when an OBD2 device has successfully connected and identified itself.
            public const string CONNECTED = "connected";

            // Called when a device failes to connect.
            public const string CONNECTION_FAILED = "connectionFailed";

            // Called when a device was connected but we lost our connection.
            public const string CONNECTION_DROPPED = "connectionDropped";

            // Called when we receive a response from a mode 06 PID request.
            public const string OBD_SET_SUPPORTED_PIDS = "supportedPids";

            // Called when we received an error pertaining to vehicle's monitoring
            public const string OBD_VEH_CONNECTION_FAILED = "vehicleConnectionFailed";

            // Called when the vehicle was connected but we lost connection.
            public const string OBD_VEH_CONNECTION_DROPPED = "vehicleConnectionDropped";

            // Called when we received a negative response from the mode 04 clear trouble codes command.
            public const string OBD_VEH_OPERATION_UNSUPPORTED = "negativeResponse";

            // Called when we don't receive a positive response in the alloted time from the mode 04 clear trouble codes command.
            public const string OBD_VEH_WRONG_CONDITIONS = "negRespVehicleConditions";

            // Called when we received a negative response from the mode 04 clear trouble codes command.
            public const string OBD_CLEAR_CODES_FAILED = "codesNotCleared";

            // Called when we don't receive a positive response in the alloted time from the mode 04 clear trouble codes command.
            public const string OBD_CLEAR_CODES_WRONG_CONDITIONS = "codesNotClearedConditions";

            // Called when data is received from a periodic sensor request.
            public const string OBD_UPDATE_SENSORS = "receiveSensorData";

            // Called when a device is found
            public const string OBD_DEVICE_FOUND = "onDeviceFound";

            #endregion

            #region BelroVio Methods

            // Called when we successfully connect to an BelroVio device.
            public const string AE_CONNECTED_DEVICE = "aeConnectedDevice";

            // Called when we have updated the list of available systems after connecting to an BelroVio device.
            public const string AE_UPDATE_SYSTEMS = "aeUpdateSystems";

            // Called after we receive the response from the aeGetVIN function.
            public const string AE_VIN = "aeGetVIN";

            // Called after we successfully use the aeApplyYMME function.
            public const string AE_YMME_SET = "aeYmmeSet";

            // Called after we attempt to apply a YMME with the aeSetYMME function and it fails
            public const string AE_YMME_SET_FAILED = "aeYmmeSetFailed";

            // Called after we connect to a system with the aeConnectSystem function.
            public const string AE_CONNECTED_SYSTEM = "aeConnectedSystem";

            // Called after we attempt to  connect to a system with the aeConnectSystem function and it fails (mastrLight not working)
            public const string AE_CONNECT_SYSTEM_FAILED = "aeConnectSystemFailed";

            // Called when receiving data on a connected BelroVio device.
            public const string AE_UPDATE_SENSORS = "receiveSensorData";

            #endregion

            #region Performance Test Methods

            // Called when we successfully receive and parse a start test message.
            public const string PERF_START_TEST = "startPerformanceTest";

            // Called when data is received from an active performance test.
            public const string PERF_TEST_RECEIVE_DATA = "receiveTestData";

            // Called when we receive a stop test message from the device.
            public const string PERF_FINISHED_TEST = "finishedTest";

            // Called when the performance test results have been received and the test is complete.
            public const string PERF_STOP_TEST = "stopPerformanceTest";

            #endregion

            #region Quote Methods

            // Called when we receive a successful quote message from a device connected via the aeApplyYMME function.
            public const string QUOTE_OPEN = "openQuote";

            // Called when closing a successful quote.
            public const string QUOTE_CLOSE = "closeQuote";

            #endregion

            #region VIN Scan Methods

            // Called with response from scan VIN
            public const string VIN_SCAN_RESULT = "vinScanCode";

            #endregion

            #region OELocks

            /// <summary>
            /// Has the same string as OBD_VEH_OPERATION_UNSUPPORTED, so both reach the same
            /// JavaScript handler.
            /// </summary>
            public const string OPERATION_NOT_SUPPORTED = "negativeResponse";

            #endregion

            #region Testhook

            /// <summary>
            /// Used together with the IS_FA_SANDBOX check, whose method name refers to the test
            /// hook.
            /// </summary>
            public const string SHOW_TESTHOOK = "nativeTestHook";
            #endregion

            #region QR Code

            /// <summary>
            /// Used together with IS_FA_QRCODE_LINK.
            /// </summary>
            public const string SHOW_QRCODE_SCAN = "nativeQRCodeScan";

            #endregion

            #region Keyboard

            /// <summary>
            /// Called with no data.
            /// </summary>
            public const string DISMISS_KEYBOARD = "dismissKeyboard";

            #endregion

            #region EventNotification

            /// <summary>
            /// Generic event channel that the native layer sends events into.
            /// </summary>
            public const string EVENT_NOTIFICATION = "nativeEventNotification";

            #endregion

            #region VCFeatureAvail Methods

            /// <summary>
            /// Account and feature availability queries; each IS_FA_ value reports whether one
            /// optional feature is available.
            /// </summary>
            public const string GET_ACCOUNT_INFO = "getAccountInfo";

            /// <summary>
            /// The FA suffix names stay as written; the values are the JavaScript method names.
            /// </summary>
            public const string IS_FA_GA = "isGoogleAnalyticsAvailable";

            /// <summary>
            /// Pairs with the QUOTE_OPEN and QUOTE_CLOSE callbacks.
            /// </summary>
            public const string IS_FA_QUOTE = "isQuoteAvailable";

            /// <summary>
            /// Gates the AE_ methods in Methods.
            /// </summary>
            public const string IS_FA_AUTOENGINEUITY = "isAEAvailable";

            /// <summary>
            /// Reports whether library requests are available.
            /// </summary>
            public const string IS_FA_LIBRARY_REQUESTS = "isLibraryRequestsAvailable";

            /// <summary>
            /// Reports whether community features are available.
            /// </summary>
            public const string IS_FA_COMMUNITY = "isCommunityAvailable";

            /// <summary>
            /// Gates SHOW_QRCODE_SCAN.
            /// </summary>
            public const string IS_FA_QRCODE_LINK = "isQRCodeLinkingAvailable";

            /// <summary>
            /// Gates SHOW_TESTHOOK.
            /// </summary>
            public const string IS_FA_SANDBOX = "isTestHookAvailable";

            /// <summary>
            /// Returns the set of available options.
            /// </summary>
            public const string IS_FA_GET_AVAIL_OPTIONS = "getAvailableOptions";
            #endregion


        }

    }
}
