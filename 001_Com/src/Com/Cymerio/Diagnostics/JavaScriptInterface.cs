/*
 * Connects page script in a WebView to native Android features and to the vehicle diagnostics
 * stack. Methods marked JavascriptInterface and Export are callable from script: they read and
 * write private activity preferences, return Config flags, drive Bluetooth discovery and pairing
 * through obdConnection, and pass vehicle requests to the SharedComm singleton, blocking on each
 * task's Result. Calls from native code back into script go through callJSMethod or
 * CallJavaScript, which post a "javascript:" URL to the WebView. executeOBDConnectSequence opens
 * the adapter link, installs a vehicle connection into SharedComm and registers this object as its
 * user interface. setUpSensorsReaderService and tearDownSensorsReaderService start and stop the
 * sensor reader service, whose broadcasts SensorUpdateReceiver relays to script.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Webkit;
using Java.Interop;
using Org.Json;
using Diagnostics.Common;
using VehicleConnectivity;
using VehicleConnectivity.Beltevo;
using Com.Cymerio.Diagnostics.Net;
using Com.Cymerio.Diagnostics.Util;
using Com.Cymerio.Diagnostics.Beltevo;

namespace Com.Cymerio.Diagnostics
{
    /// <summary>
    /// An instance is both the script bridge and the IUserInterface handed to SharedComm by the
    /// connect sequences. Most exported methods cast mContext to DiagnosticsProActivity, so the
    /// context given to the constructor must be that activity or those calls throw
    /// InvalidCastException.
    /// </summary>
    public class JavaScriptInterface : Java.Lang.Object, IUserInterface
    {
        /// <summary>
        /// The tag.
        /// </summary>
        private static readonly string TAG = "JavaScriptInterface";
        /// <summary>
        /// The pin flag.
        /// </summary>
        private static readonly string PIN_FLAG = "pin_flag";
        /// <summary>
        /// The cymerio uuid secret.
        /// </summary>
        private static readonly string CYMERIO_UUID_SECRET = "<UUID_SECRET>";
        /// <summary>
        /// The uuid.
        /// </summary>
        private static readonly string UUID = "UUID";
        /// <summary>
        /// The intro shown.
        /// </summary>
        private static readonly string INTRO_SHOWN = "intro_shown";
        /// <summary>
        /// The name of the device
        /// </summary>
        private static readonly string DEVICE_NAME = "device_name";
        /// <summary>
        /// The disclaimer accepted.
        /// </summary>
        private static readonly string DISCLAIMER_ACCEPTED = "disclaimer_accepted";
        /// <summary>
        /// The terms and condition accepted.
        /// </summary>
        private static readonly string TERMS_AND_CONDITION_ACCEPTED = "terms_and_condition_accepted";

        /// <summary>
        /// The generic error description flag
        /// </summary>
        private static readonly int ERROR_DESC = 0x1111;

        /// <summary>
        /// Static cache shared by all instances, filled by the first isUUIDAvailable call that
        /// finds a stored id. Nothing in this class clears it, so once it is set, later calls
        /// return it without reading storage again.
        /// </summary>
        private static string mUUID = null;
        /// <summary>
        /// Used to store the status of camera, whether the camera is available and it can focus or not.
        /// Meaning of the value:
        /// -1 status is not known till now
        /// 0 those devices whose camera are not available or whose camera is available but can not focus
        /// 1 those devices whose camera is available and can focus
        /// </summary>
        private static int cameraReady = -1;
        /// <summary>
        /// Only the FF_DataToFileHandler callbacks read this. Because it is a non-empty constant,
        /// their Trim().Length &gt; 0 checks are always true.
        /// </summary>
        private const string methodToBeCalled = "javascript:cymerioApp.getCurrentView().updateCharts()";
        internal const bool GENERAL_LOGGING_ENABLED = false;
        public static readonly string EXECUTE_MODE = "execute_mode";
        public static readonly string WIDGET_ID = "widget_id";
        /// <summary>
        /// RESULT, LOSS_COMM_VCI and LOSS_COMM_ECU double as intent action names.
        /// setUpSensorsReaderService builds its IntentFilter from exactly these three, and
        /// SensorUpdateReceiver.OnReceive compares against the same fields, so they must match
        /// whatever action strings the broadcasts use.
        /// </summary>
        public static readonly string RESULT = "result";
        public static readonly string LOSS_COMM_VCI = "loss comm vci";
        public static readonly string LOSS_COMM_ECU = "loss comm ecu";
        public static readonly string IS_IMPERIAL_UNIT = "is_imperial_unit";
        public static readonly string PID = "pid";
        public static readonly string MODE = "mode";
        public static readonly string EXECUTE_BY_ID = "execute_by_id";
        public static readonly string EXECUTE_BY_PID_AND_MODE = "execute_by_pid_and_mode";
        public static readonly string UPDATE_RECEIVER_ACTION = "com.cymerio.diagnostics.receiver";
        public static readonly string CALLBACK = "callback";
        /// <summary>
        /// Expected to be a DiagnosticsProActivity. It supplies the private preferences, the UI
        /// thread, the activity's WebView and the service binding used by the methods below.
        /// </summary>
        private Context mContext;
        /// <summary>
        /// Target of every native-to-script call. callJSMethod and CallJavaScript post work to this
        /// view rather than touching it from the calling thread.
        /// </summary>
        private WebView mWebView;
        /// <summary>
        /// An explicit intent naming BeltevoService, built once in the constructor and reused for
        /// every BindService call.
        /// </summary>
        private Intent serviceIntent;
        /// <summary>
        /// Null until VC_ServiceConnection.OnServiceConnected assigns it. disconnectCurrentId
        /// treats a non-null value as the sign that the reader service is up and tears it down.
        /// tearDownSensorsReaderService sets it back to null.
        /// </summary>
        private BeltevoService sensorService;
        /// <summary>
        /// Set by setUpSensorsReaderService and cleared by tearDownSensorsReaderService.
        /// UnbindService needs the same object that was passed to BindService, so it is kept here
        /// between the two calls.
        /// </summary>
        private IServiceConnection serviceConnection;
        /// <summary>
        /// Passed as the file-logging switch to every Logger the connect sequences create.
        /// </summary>
        private bool logToFile;
        /// <summary>
        /// Key in the activity's own preferences holding the last connected adapter address.
        /// connect writes it on success, and deleteBTDevice blanks it.
        /// </summary>
        private static readonly string LAST_CONNECTED_DEVICE = "last_connected_device";
        /// <summary>
        /// RENAMED_DEVICES and PAIRED_DEVICES name separate preference files rather than keys.
        /// Inside both files each key is a device MAC address and each value is a display name.
        /// </summary>
        private static readonly string RENAMED_DEVICES = "renamed_devices";
        private static readonly string PAIRED_DEVICES = "paired_devices";

        /// <summary>
        /// Static, and reassigned by every constructor call. setUpSensorsReaderService registers,
        /// and tearDownSensorsReaderService unregisters, whatever receiver it holds at that moment.
        /// </summary>
        public static BroadcastReceiver sensorsUpdateReceiver;

        /// <summary>
        /// Receives local broadcasts and turns each recognised action into a call on page script
        /// through its owning JavaScriptInterface. It holds no state of its own apart from that
        /// owner reference.
        /// </summary>
        [BroadcastReceiver]
        public class SensorUpdateReceiver : BroadcastReceiver
        {
            /// <summary>
            /// The owner whose sensorService and callJSMethod OnReceive uses. It is set by the
            /// one-argument constructor, which is the constructor JavaScriptInterface's constructor
            /// calls.
            /// </summary>
            public JavaScriptInterface javascriptInterface { get; set; }
            public SensorUpdateReceiver(JavaScriptInterface jsInterface)
                : base()
            {
                this.javascriptInterface = jsInterface;
            }
            /// <summary>
            /// Leaves the owner null. OnReceive dereferences the owner for every recognised action,
            /// so only receivers built with an interface can handle broadcasts.
            /// </summary>
            public SensorUpdateReceiver() : base()
            {
                this.javascriptInterface = null;
            }

            /// <summary>
            /// Actions are matched by string equality against the three public fields. Any other
            /// action falls through every branch and is ignored.
            /// </summary>
            public override void OnReceive(Context context, Intent intent)
            {
                if (intent.Action == JavaScriptInterface.RESULT)
                {
                    // The readings are pulled from the bound service, not read from the intent
                    // extras. This needs sensorService to be non-null, which holds only after the
                    // service connection has fired.
                    string val = this.javascriptInterface.sensorService.GetSensorReadResults();
                    // The readings string is placed between single quotes as it is, and the script
                    // receives it as one string argument.
                    this.javascriptInterface.callJSMethod("NativeInterface.receiveSensorData('" + val + "')");
                }
                else if (intent.Action == JavaScriptInterface.LOSS_COMM_VCI)
                    this.javascriptInterface.callJSMethod("NativeInterface.connectionDropped()");
                else if (intent.Action == JavaScriptInterface.LOSS_COMM_ECU)
                    this.javascriptInterface.callJSMethod("NativeInterface.vehicleConnectionDropped()");
            }
        }


        
        private WebView webview;
        /// <summary>
        /// Reset to false at the start of every OBD connect sequence, before the connect attempt is
        /// made.
        /// </summary>
        public bool IsVehicleConnected { get; set; }

        /// <summary>
        /// Reads SharedComm's current connection on every access, so it follows whatever the
        /// connect sequences installed. After disconnectCurrentId it returns null, and members that
        /// dereference it then throw.
        /// </summary>
        private VehicleConnectivity.ADVehicleConnection adVehicleConnection { get { return SharedComm.Instance.VehicleConnection; } }

        /// <summary>
        /// Assigned only in the constructor, and only when the configuration is neither mock nor
        /// WiFi. Otherwise it stays null, and every method that calls through it needs a Bluetooth
        /// configuration.
        /// </summary>
        public IConnection obdConnection;

        private string enableBTResultCallback;

        /// <summary>
        /// Name of the script function that receives discovery results. startDeviceDiscovery sets
        /// it and cancelDeviceDiscovery clears it. While it is null, onBTScanningResultCallback
        /// discards results.
        /// </summary>
        private string onBTScanningResultCallbackMethod;

        /// <summary>
        /// Only wires the receiver to this instance and prepares the service intent. Nothing is
        /// registered or bound here; that waits until script calls setUpSensorsReaderService.
        /// </summary>
        public JavaScriptInterface(Context context, WebView webView)
        {
            mContext = context;
            this.mWebView = webView;
            this.IsVehicleConnected = false;
            sensorsUpdateReceiver = new JavaScriptInterface.SensorUpdateReceiver(this);
            sensorService = null;
            serviceIntent = new Intent(this.mContext, typeof(BeltevoService));
            // A Bluetooth connection object is created only for a real, non-WiFi interface. In
            // mock mode, or with the WiFi interface, obdConnection is left unset.
            if (!Config.IsOBDMock)
            {
                if (!Config.IsWiFiInterface)
                {
                    obdConnection = new Android_BT_Connection(context);
                }
            }
        }

        
        /// <summary>
        /// Call a JavaScript method from C#
        /// </summary>
        /// <param name="method"></param>
        private void callJSMethod(string method)
        {
            // Post queues the load on the WebView's own thread, so this may be called from any
            // thread, such as the connect thread or broadcast callbacks. The argument must be a
            // complete script expression, because only the "javascript:" scheme is added here.
            mWebView.Post(new Java.Lang.Runnable(() =>
                {
                    mWebView.LoadUrl("javascript:" + method);
                }));
        }

        /// <summary>
        /// Encodes a value for use inside a quoted JavaScript string literal.
        /// </summary>
        /// <param name="value">Value.</param>
        private static string escapeJSString(string value)
        {
            // A null value becomes an empty string, so callers can concatenate the result inside
            // quotes without a null check.
            if (value == null)
            {
                return "";
            }
            // The builder starts at the input's length. It grows beyond that when characters
            // expand to six-character escapes.
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c < 0x20 || c > 0x7e || c == '\'' || c == '"' || c == '\\' || c == '%' || c == '<' || c == '>')
                {
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Calls the js method.
        /// </summary>
        /// <param name="method">Method.</param>
        /// <param name="parameters">Parameters.</param>
        public void CallJavaScript(string method, string parameters = null)
        {
            // The work is posted, so the script runs later on the WebView's thread and this method
            // returns at once.
            mWebView.Post(new Java.Lang.Runnable(() => {
                string param = "";
                // With no parameters the call is NativeInterface.method(). Otherwise the text goes
                // between single quotes unchanged, so it must already be safe inside such a
                // literal; escapeJSString produces text of that form. For example,
                // ("btStatusChange", "on") loads javascript:NativeInterface.btStatusChange('on').
                if (parameters != null)
                {
                    param = "'" + parameters + "'";
                }
                mWebView.LoadUrl("javascript:NativeInterface." + method + "(" + param + ")");
            }));
            
        }

        /// <summary>
        /// Determines whether the device is connected to the network.
        /// </summary>
        /// <returns><c>true</c> if this instance is network available; otherwise, <c>false</c>.</returns>
        [JavascriptInterface, Export("isNetworkAvailable")]
        public bool IsNetworkAvailable()
        {
          return NetworkUtility.getUpdatedNetworkStatus();
        }
        /// <summary>
        /// Logs informational message in the floating module
        /// </summary>
        /// <returns><c>true</c>, if info was logged, <c>false</c> otherwise.</returns>
        /// <param name="value">Value.</param>
        [Export("logInfo"), JavascriptInterface]
        public bool logInfo(String value)
        {
            // The result is always true and only confirms that the call reached native code.
            Log.Info(TAG, value);
            return true;

        }

        /// <summary>
        /// Logs the error in floating module
        /// </summary>
        /// <returns><c>true</c>, if error was logged, <c>false</c> otherwise.</returns>
        /// <param name="value">Value.</param>
        [Export("logError"), JavascriptInterface]
        public bool logError(String value)
        {
            Log.Error(TAG, value);
            return true;

        }

        /// <summary>
        /// Sets the user-agent of the web view
        /// </summary>
        /// <param name="value">Value.</param>
        [JavascriptInterface, Export("setWebviewUserAgent")]
        public void setWebviewUserAgent(string value)
        {
            ((DiagnosticsProActivity)mContext).RunOnUiThread(new Java.Lang.Runnable(() =>
                {
                    ((DiagnosticsProActivity)mContext).SetUserAgent(value);
                }));

        }

        /// <summary>
        /// Sets intro shown flag in repositroy
        /// </summary>
        [JavascriptInterface, Export("setIntroShown")]
        public void setIntroShown()
        {
            // GetPreferences(Private) opens the preference file that belongs to this activity, and
            // the disclaimer and terms flags below use the same file. Commit writes before
            // returning, so a following isIntroShown sees the new value.
            ISharedPreferences settings = ((DiagnosticsProActivity)mContext).GetPreferences(FileCreationMode.Private);
            settings.Edit().PutBoolean(INTRO_SHOWN, true).Commit();
        }

        /// <summary>
        /// Determines whether [is intro shown]
        /// </summary>
        /// <returns><c>true</c> if [is intro shown]; otherwise, <c>false</c>.</returns>
        [JavascriptInterface, Export("isIntroShown")]
        public Boolean isIntroShown()
        {
            ISharedPreferences settings = ((DiagnosticsProActivity)mContext).GetPreferences(FileCreationMode.Private);
            // Returns false until setIntroShown has run at least once.
            return settings.GetBoolean(INTRO_SHOWN, false);
        }

        /// <summary>
        /// Opens the applications store page for relevant OS.
        /// </summary>
        [JavascriptInterface, Export("openStorePage")]
        public void openStorePage()
        {
            // The listing is chosen by mContext.PackageName, so the store page matches whichever
            // package is installed. ActionView lets the system choose which app opens the address.
            mContext.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://play.google.com/store/apps/details?id=" + mContext.PackageName)));

        }
        /// <summary>
        /// Gets the current build configuration(Evaluation/Paid/Lite).
        /// </summary>
        /// <returns>current Build Configuration.</returns>
        [Export("getCurrentBuildConfig"), JavascriptInterface]
        public String getCurrentBuildConfig()
        {
            // The build target string is returned exactly as Config holds it, with no mapping.
            string value = Config.build_target;
            return value;
        }

        /// <summary>
        /// Determine whether bookmark button should be shown or not
        /// </summary>
        /// <returns><c>true</c> if this instance is bookmark enabled; otherwise, <c>false</c>.</returns>
        [Export("isBookmarkEnabled"), JavascriptInterface]
        public bool IsBookmarkEnabled()
        {
            return Config.IsBookmarkEnabled;
        }

        /// <summary>
        /// Enable/Disables zoom support on native webview.
        /// </summary>
        /// <param name="zoom">If set to <c>true</c> zoom.</param>
        [Export("setZoomSupport"), JavascriptInterface]
        public void setZoomSupport(bool zoom)
        {
            ((DiagnosticsProActivity)mContext).RunOnUiThread(new Java.Lang.Runnable(() =>
                {
                    //set zoom support for native screens as well
                    WebSettings settings = ((DiagnosticsProActivity)mContext).GetWebView().Settings;
                    // The two settings are set together: SetSupportZoom decides whether the page
                    // can zoom at all, and BuiltInZoomControls turns on the built-in pinch and
                    // zoom controls. The change runs on the UI thread and applies to the
                    // activity's WebView from GetWebView().
                    settings.BuiltInZoomControls = zoom;
                    settings.SetSupportZoom(zoom);

                }));
        }

        /// <summary>
        /// Sets the 'Adjust Nothing' soft input mode in native side
        /// </summary>
        [JavascriptInterface, Export("setAdjustPanSoftInputMode")]
        public void setAdjustPanSoftInputMode()
        {
            // The activity is cast once, outside the runnable, so the lambda captures the activity
            // itself.
            DiagnosticsProActivity activity = (DiagnosticsProActivity)mContext;
            activity.RunOnUiThread(new Java.Lang.Runnable(() =>
                {
                    // AdjustNothing makes the window neither resize nor pan when the soft keyboard
                    // opens, so any layout change is left to the page.
                    activity.Window.SetSoftInputMode(Android.Views.SoftInput.AdjustNothing);
                }));
          

        }

        /// <summary>
        /// Clears the web view back history.
        /// </summary>
        [JavascriptInterface, Export("clearWebViewBackHistory")]
        public void clearWebViewBackHistory()
        {
            ((DiagnosticsProActivity)mContext).RunOnUiThread(new Java.Lang.Runnable(() =>
                {
                    ((DiagnosticsProActivity)mContext).GetWebView().ClearHistory();
                }));
           
        }

        /// <summary>
        /// Determines whether this specifid platform is android or not.
        /// </summary>
        /// <returns><c>true</c> if this instance is android platform; otherwise, <c>false</c>.</returns>
        [Export("isAndroidPlatform"), JavascriptInterface]
        public bool isAndroidPlatform()
        {
            // The Android build always answers true here.
            return true;

        }

        /// <summary>
        /// Generates a unique ID
        /// </summary>
        /// <returns>A unique ID</returns>
        [JavascriptInterface, Export("generateUUID")]
        public String generateUUID()
        {
            return VehicleConnectivity.Util.Utilities.GenerateUniqueId();
        }

        /// <summary>
        /// Stores the generated unique id in local repository
        /// </summary>
        /// <param name="uuid">Uuid.</param>
        [JavascriptInterface, Export("storeUUID")]
        public void storeUUID(String uuid)
        {
            // The id is stored only in encrypted form, under the UUID key, using the password
            // constant. isUUIDAvailable decrypts with the same constant, so both methods must keep
            // using it.
            String encoded = Crypto.encryptWithPassword(uuid, CYMERIO_UUID_SECRET);
            ISharedPreferences settings = ((DiagnosticsProActivity)mContext).GetPreferences(Android.Content.FileCreationMode.Private);
            settings.Edit().PutString(UUID, encoded).Commit();
        }

        /// <summary>
        /// Initiates backward navigation from java script side.
        /// </summary>
        [JavascriptInterface, Export("goBack")]
        public void goBack()
        {

            ((DiagnosticsProActivity)mContext).RunOnUiThread(new Java.Lang.Runnable(() =>
                {
                    // The check runs on the UI thread, as WebView history calls require.
                    WebView webView = ((DiagnosticsProActivity)mContext).GetWebView();
                    // With back history available, the activity's going-back flag is set before
                    // GoBack starts the navigation. isGoingBack reads that flag and resetGoingBack
                    // clears it. With no history left, the activity finishes instead.
                    if (webView.CanGoBack())
                    {
                        ((DiagnosticsProActivity)mContext).GoingBack();
                        webView.GoBack();
                    }
                    else
                    {
                        ((DiagnosticsProActivity)mContext).Finish();
                    }

                }));

        }

        /// <summary>
        /// Determines whether javascript has initiated back navigation or not.
        /// </summary>
        /// <returns><c>true</c> if javascript initiated; otherwise, <c>false</c>.</returns>
        [JavascriptInterface, Export("isGoingBack")]
        public bool isGoingBack()
        {
            // Reads the flag that goBack set on the activity. It stays set until script calls
            // resetGoingBack.
            return ((DiagnosticsProActivity)mContext).IsGoingBack();
        }

        /// <summary>
        /// Resets the going back.
        /// </summary>
        [JavascriptInterface, Export("resetGoingBack")]
        public void resetGoingBack()
        {
            ((DiagnosticsProActivity)mContext).ResetGoingBack();
        }
        /// <summary>
        /// Sets the flag only. Nothing in this class sets DISCLAIMER_ACCEPTED back to false.
        /// </summary>
        [JavascriptInterface, Export("setDisclaimerAccepted")]
        public void setDisclaimerAccepted()
        {
            ISharedPreferences sharedPreferences = ((DiagnosticsProActivity)mContext).GetPreferences(FileCreationMode.Private);
            sharedPreferences.Edit().PutBoolean(DISCLAIMER_ACCEPTED, true).Commit();
        }

        [Export("isDisclaimerAccepted"), JavascriptInterface]
        public bool isDisclaimerAccepted()
        {
            // Returns false when the flag was never stored.
            ISharedPreferences sharedPreferences = ((DiagnosticsProActivity)mContext).GetPreferences(FileCreationMode.Private);
            return sharedPreferences.GetBoolean(DISCLAIMER_ACCEPTED, false);
        }

        /// <summary>
        /// Works the same way as the disclaimer flag, but under its own key in the same activity
        /// preference file.
        /// </summary>
        [JavascriptInterface, Export("setTermsAndConditionAccepted")]
        public void setTermsAndConditionAccepted()
        {
            ISharedPreferences sharedPreferences = ((DiagnosticsProActivity)mContext).GetPreferences(FileCreationMode.Private);
            sharedPreferences.Edit().PutBoolean(TERMS_AND_CONDITION_ACCEPTED, true).Commit();
        }

        [JavascriptInterface, Export("isTermsAndConditionAccepted")]
        public bool isTermsAndConditionAccepted()
        {
            ISharedPreferences sharedPreferences = ((DiagnosticsProActivity)mContext).GetPreferences(FileCreationMode.Private);
            // Returns false until setTermsAndConditionAccepted has run.
            return sharedPreferences.GetBoolean(TERMS_AND_CONDITION_ACCEPTED, false);
        }

        [JavascriptInterface, Export("getApplicationPackageName")]
        public string getApplicationPackageName()
        {
            return mContext.PackageName;
        }

        /// <summary>
        /// Gets the current version.
        /// </summary>
        /// <returns>current version.</returns>
        [Export("getVersionName"), JavascriptInterface]
        public String getVersionName()
        {
            // "NA" is what script receives when the package lookup fails.
            String currentVersion = "NA";
            try
            {
                currentVersion = mContext.PackageManager.GetPackageInfo(mContext.PackageName, 0).VersionName;
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException nnfe)
            {
                // The exception text is built and then discarded, so the only sign of failure is
                // the "NA" result.
                nnfe.ToString();
            }
            return currentVersion;
        }

        /// <summary>
        /// Gets the OS SDK version.
        /// </summary>
        /// <returns>OS SDK version.</returns>
        [Export("getOSVersion"), JavascriptInterface]
        public String getOSVersion()
        {
            // Build.VERSION.Sdk is the API level as a string, for example "28", not the marketing
            // release name.
            String version = Android.OS.Build.VERSION.Sdk.ToString();
            return version;
        }

        /// <summary>
        /// Gets the stored device name.
        /// </summary>
        /// <returns>stored device name.</returns>
        [Export("getDeviceName"), JavascriptInterface]
        public String getDeviceName()
        {

            ISharedPreferences settings = ((DiagnosticsProActivity)mContext).GetPreferences(FileCreationMode.Private);
            // Returns an empty string when no name is stored under DEVICE_NAME.
            var devicename = settings.GetString(DEVICE_NAME, "");

            return devicename;
        }

        /// <summary>
        /// Despite its name, this returns a string: the decrypted id with ":" and a fixed tag
        /// appended, or the text "undefined" when no id is stored.
        /// </summary>
        [Export("isUUIDAvailable"), JavascriptInterface]
        public String isUUIDAvailable()
        {
            if (mUUID == null)
            {
                // The id is read through Storage, scoped by the activity name, rather than through
                // GetPreferences.
                String encoded = Storage.GetString(UUID, "DiagnosticsProActivity");
                // An empty string means nothing is stored. mUUID then stays null, so the next call
                // reads storage again.
                if (encoded != "")
                {
                    String uuid = Crypto.decryptUsingPassword(encoded, CYMERIO_UUID_SECRET);
                    // Example: a stored id "abc" is cached and returned as "abc:CYMERIO".
                    mUUID = uuid + ":" + "CYMERIO";
                }

            }
            return mUUID != null ? mUUID : "undefined";
        }

        /// <summary>
        /// Passes an empty callback name to the activity, whereas scanBarCode passes the name
        /// supplied by script.
        /// </summary>
        [Export("vinStartScan"), JavascriptInterface]
        public void vinStartScan()
        {
            ((DiagnosticsProActivity)mContext).ScanBarCode("");
        }

        public void vinScanResultCallback(string result)
        {

            // The result is inserted bare, with no quotes and no escaping, so it must already be a
            // valid JavaScript argument expression.
            callJSMethod("NativeInterface.vinScanCode(" + result + ")");
        }

        /// <summary>
        /// Joins the items with commas, without a trailing comma. For example, ["a","b","c"] gives
        /// "a,b,c", and an empty list gives "".
        /// </summary>
        private string commaSeparatedValue(JavaList<string> val)
        {
            StringBuilder taskIdSB = new StringBuilder();
            string delimiter = ",";
            int len = 0, totalSize = val.Size();
            foreach (string task_id in val)
            {
                // len counts the items appended so far. A delimiter is added only while len is
                // below the total, so none follows the last item.
                len++;
                taskIdSB.Append(task_id);
                if (len < totalSize)
                {
                    taskIdSB.Append(delimiter);
                }
            }
            return taskIdSB.ToString();
        }

        /// <summary>
        /// Is the freeze frame enabled, which enabled button remove from dashboard.
        /// </summary>
        /// <returns></returns>
        [Export("isFFEnabled"), JavascriptInterface]
        public bool isFFEnabled()
        {
            return Config.IsFreezeFrameEnabled;
        }

        [JavascriptInterface, Export("isFFHistoryEnabled")]
        public bool isFFHistoryEnabled()
        {
            return Config.IsFreezeFrameHistoryEnabled;
        }

        /// <summary>
        /// Is the monitor enabled, which enabled button remove from dashboard.
        /// </summary>
        /// <returns></returns>
        [Export("isMonitorEnabled"), JavascriptInterface]
        public bool isMonitorEnabled()
        {
            // Whether monitors are shown follows the emission flag in Config.
            return Config.IsEmissionEnabled;
        }

        /// <summary>
        /// Initiates bar code scanning.
        /// </summary>
        /// <param name="method">Callback method name.</param>
        [JavascriptInterface, Export("scanBarCode")]
        public void scanBarCode(String method)
        {
            ((DiagnosticsProActivity)mContext).ScanBarCode(method);
        }

        /// <summary>
        /// checks whether the camera is available and camera can focus or not.
        /// </summary>
        /// <returns><c>true</c>, if barCode feature enabled is camera is available and camera can focus <c>false</c> otherwise.</returns>
        [Export("isBarCodeFeatureEnabled"), JavascriptInterface]
        public bool isBarCodeFeatureEnabled()
        {
            //if the status is known till now, return the result depend on the current status
            if (cameraReady >= 0)
                return cameraReady == 1;

            // The camera is probed only while cameraReady is -1. After a definite answer is
            // cached, later calls return it without opening the camera.
            Android.Hardware.Camera mCamera = ScannerActivity.GetDeviceCamera();

            //if camera is not available, anyway barcode scanning is not possible.
            if (mCamera == null)
            {
                // With no camera the cached answer becomes 0, and the camera is not probed again.
                cameraReady = 0;
            }
            else
            {
                // Camera is available and unlocked, try to focus on near objects
                Android.Hardware.Camera.Parameters param = mCamera.GetParameters();

                // Any focus mode whose name contains "auto" or "continuous", such as "auto" or
                // "continuous-picture", marks the camera usable. If none match, cameraReady stays
                // -1, so the next call probes the camera again.
                foreach (var s in param.SupportedFocusModes)
                {
                    if (s.Contains("auto") || s.Contains("continuous"))
                    {
                        cameraReady = 1;
                    }
                }



                // The camera is released right after probing. An Android camera can be held by
                // only one client, and the scanner needs to open it later.
                mCamera.Release();
                mCamera = null;
            }
            //this status can change later depend on the status of camera
            return cameraReady == 1;

        }

        /// <summary>
        /// </summary>
        /// <returns><c>true</c>, if community enabled was ised, <c>false</c> otherwise.</returns>
        [Export("isCommunityEnabled"), JavascriptInterface]
        public bool isCommunityEnabled()
        {
            // Always returns true, so the community feature is always reported as enabled.
            return true;
        }

        public void bluetoothStatusChangeReceiver(String address)
        {
        }

        [Export("isBTAvailable"), JavascriptInterface]
        public bool isBTAvailable()
        {
            // Delegates to the Bluetooth connection, so it needs obdConnection. In mock and WiFi
            // configurations obdConnection is null.
            bool status = obdConnection.IsInterfaceAvailable();
            return status;
        }

        [JavascriptInterface, Export("isBTEnabled")]
        public bool isBTEnabled()
        {
            bool status = obdConnection.IsInterfaceEnabled();
            return status;
        }

        [JavascriptInterface, Export("enableDeviceBluetooth")]
        public void enableDeviceBluetooth()
        {
            // In mock mode nothing happens, so no enable request is made and no btStatusChange
            // notification follows.
            if (!Config.IsOBDMock)
            {
                ((DiagnosticsProActivity)mContext).EnableDeviceBluetooth();
            }
        }

        public void onBTEnableActivityResultCallback(int inResultCode)
        {

            // The result code is not passed on. Script is only told that the status changed and
            // must call isBTEnabled to learn the new state.
            callJSMethod("NativeInterface.btStatusChange()");
        }


        public void onBTScanningResultCallback(string inResultstring)
        {
            // Results are delivered only between startDeviceDiscovery and cancelDeviceDiscovery.
            if (onBTScanningResultCallbackMethod != null)
            {
                // Each result string is escaped and passed as one quoted argument, for example
                // NativeInterface.onDeviceFound('...').
                callJSMethod(onBTScanningResultCallbackMethod + "('" + escapeJSString(inResultstring) + "')");

            }
        }

        [JavascriptInterface, Export("getPairedDevices")]
        public string getPairedDevices()
        {
            // The device list JSON comes from the connection object, and its shape is whatever
            // that object produces.
            string jsonString = obdConnection.GetAvailableDevicesList();
            return jsonString;
        }


        [JavascriptInterface, Export("renameDevice")]
        public void renameDevice(string json)
        {
            // Expects a JSON object with both deviceId and name. JSONObject.GetString throws
            // JSONException if either key is missing.
            JSONObject jObject = new JSONObject(json);
            string deviceId = jObject.GetString("deviceId");
            string name = jObject.GetString("name");
            // A blank or whitespace-only id stores nothing. unnameDevice removes the entry by the
            // same id.
            if (!string.IsNullOrWhiteSpace(deviceId))
            {
                Storage.StoreString(name, deviceId, "DiagnosticsProActivity");
            }
        }


        [JavascriptInterface, Export("unnameDevice")]
        public void unnameDevice(string deviceId)
        {
            Storage.RemoveData(deviceId, "DiagnosticsProActivity");
        }

        [JavascriptInterface, Export("startDeviceDiscovery")]
        public int startDeviceDiscovery()
        {
            // The callback name is set before discovery starts, so results that arrive immediately
            // are still delivered. The return code comes straight from the connection.
            onBTScanningResultCallbackMethod = "NativeInterface.onDeviceFound";
            return obdConnection.StartDeviceDiscovery();
        }

        [JavascriptInterface, Export("cancelDeviceDiscovery")]
        public int cancelDeviceDiscovery()
        {
            // The callback is cleared before cancelling, so results that arrive during or after
            // cancellation are dropped.
            onBTScanningResultCallbackMethod = null;
            return obdConnection.CancelDeviceDiscovery();
        }

        [JavascriptInterface, Export("pairWithDevice")]
        public int pairWithDevice(String inDeviceAddress)
        {
            // The connection's status code is passed through unchanged for script to interpret.
            int result = obdConnection.PairWithDevice(inDeviceAddress);
            return result;
        }

        [JavascriptInterface, Export("unpairDevice")]
        public int unpairDevice(String inDeviceAddress)
        {
            int result = obdConnection.UnpairDevice(inDeviceAddress);
            return result;
        }

        [JavascriptInterface, Export("setLastConnectedDongle")]
        public void setLastConnectedDongle(String macAddress)
        {
            // An empty string serves as "no device". deleteBTDevice writes it when the device
            // being deleted is the last connected one.
            ISharedPreferences settings = ((DiagnosticsProActivity)mContext).GetPreferences(FileCreationMode.Private);
            settings.Edit().PutString(LAST_CONNECTED_DEVICE, macAddress).Commit();
        }

        [JavascriptInterface, Export("getLastConnectedDevice")]
        public string getLastConnectedDongle()
        {
            // Exported to script as getLastConnectedDevice, not under the C# method name.
            ISharedPreferences settings = ((DiagnosticsProActivity)mContext).GetPreferences(FileCreationMode.Private);
            String val = settings.GetString(LAST_CONNECTED_DEVICE, "");

            // TextUtils.IsEmpty treats null and "" alike, so script gets "" in either case.
            if (!TextUtils.IsEmpty(val))
            {
                return val;
            }
            return "";
        }

        [JavascriptInterface, Export("renameBTDevice")]
        public void renameBTDevice(String macAddress, String newName)
        {
            // Uses the RENAMED_DEVICES file with the MAC address as key, so renaming the same
            // address again overwrites the earlier name.
            ISharedPreferences settings = ((DiagnosticsProActivity)mContext).GetSharedPreferences(RENAMED_DEVICES, Android.Content.FileCreationMode.Private);
            settings.Edit().PutString(macAddress, newName).Commit();
        }

        [JavascriptInterface, Export("deleteBTDevice")]
        public bool deleteBTDevice(String macAddress)
        {
            // When the deleted device is the last connected one, that record is blanked first, so
            // getLastConnectedDevice no longer returns it.
            if (macAddress.Equals(getLastConnectedDongle()))
            {
                setLastConnectedDongle("");
            }

            // The address is removed from both the paired and the renamed files.
            ISharedPreferences settings = ((DiagnosticsProActivity)mContext).GetSharedPreferences(PAIRED_DEVICES, Android.Content.FileCreationMode.Private);
            settings.Edit().Remove(macAddress).Commit();
            ISharedPreferences settings2 = ((DiagnosticsProActivity)mContext).GetSharedPreferences(RENAMED_DEVICES, Android.Content.FileCreationMode.Private);
            // The returned flag reflects only the second commit, on the renamed-devices file.
            return settings2.Edit().Remove(macAddress).Commit();
        }


        [JavascriptInterface, Export("isDeviceNamePresent")]
        public bool isDeviceNamePresent(string name)
        {
            // Searches the renamed-devices file, comparing against its values (the names), not its
            // keys.
            ISharedPreferences settings = ((DiagnosticsProActivity)mContext).GetSharedPreferences(RENAMED_DEVICES, Android.Content.FileCreationMode.Private);

            IDictionary<string, object> pairedDevices = settings.All;

            foreach (KeyValuePair<string, object> entry in pairedDevices)
            {
                //If value matches name, it's been found
                if (((string)entry.Value).Equals(name, System.StringComparison.InvariantCultureIgnoreCase))
                    return true;
            }

            return false;
        }

        [JavascriptInterface, Export("getDeviceName")]
        public string getDeviceName(string macAddress)
        {
            // Asks the connection for the name of the given address.
            string deviceName = obdConnection.GetDeviceName(macAddress);
            return deviceName;
        }

        [JavascriptInterface, Export("getDeviceIds")]
        public string getDeviceIds()
        {
            // Serialises a pair holding a one-element string array and a single character. Script
            // receives whatever JSON ObjectToJsonWithException produces for that Pair.
            Pair<string[], char> pair = new Pair<string[], char>(new String[] { "OBDLink" }, '0');
            string jsonString = VehicleConnectivity.Util.Utilities.ObjectToJsonWithException(pair);

            return jsonString;
        }

        public void pairedDeviceNotification(string address)
        {
            // Called from native code after pairing. The address is escaped and quoted before
            // being passed to the dashboard view's devicePaired.
            Android.Util.Log.Debug("VCJavascriptInterface", "Pairing done with " + address);
            //if pairing succeds pass the MAC address of the device here.
            callJSMethod("cymerioApp.getDashboard().obd2ScreenView.devicePaired('" + escapeJSString(address) + "')");

        }
        public void unpairedDeviceNotification(string address)
        {
            //You can get the MAC address of the device
            Android.Util.Log.Debug("VCJavascriptInterface", "Device Unpaired " + address);
            // The unpair counterpart: the escaped address is passed to deviceUnpaired on the same
            // dashboard view.
            callJSMethod("cymerioApp.getDashboard().obd2ScreenView.deviceUnpaired('" + escapeJSString(address) + "')");
        }

        [JavascriptInterface, Export("addLocalPairedDevice")]
        public void addLocalPairedDevice(string macAddress, string name)
        {
            ISharedPreferences settings = ((DiagnosticsProActivity)mContext).GetSharedPreferences(PAIRED_DEVICES, Android.Content.FileCreationMode.Private);
            // Stores the name under the MAC address in PAIRED_DEVICES, so adding the same address
            // again replaces its name.
            settings.Edit().PutString(macAddress, name).Commit();
   
        }

        [JavascriptInterface, Export("getLocalPairedDevices")]
        public string getLocalPairedDevices()
        {
            ISharedPreferences settings = ((DiagnosticsProActivity)mContext).GetSharedPreferences(PAIRED_DEVICES, Android.Content.FileCreationMode.Private);
            JSONArray jsonArr = new JSONArray();
            // Settings.All returns every entry in the file. A preference map does not keep
            // insertion order, so the output order is not guaranteed.
            IDictionary<string, object> pairedDevices = settings.All;

            foreach (KeyValuePair<string, object> entry in pairedDevices)
            {
                JSONObject obj = new JSONObject();

                try
                {
                    // Each entry becomes an object; for example, key "00:11:22:33:44:55" with
                    // value "Car" gives {"name":"Car","address":"00:11:22:33:44:55"}.
                    obj.Put("name", (string)entry.Value);
                    obj.Put("address", entry.Key);
                }
                catch (JSONException e)
                {
                    // On a JSON error the whole call returns null rather than a partial array, so
                    // script must handle null as well as an array.
                    e.ToString();
                    return null;
                }

                jsonArr.Put(obj);
            }

            return jsonArr.ToString();
        }

        [JavascriptInterface, Export("isDevicePaired")]
        public bool isDevicePaired(string address)
        {
            // Pairing state comes from the connection object, not from the local PAIRED_DEVICES
            // file.
            bool isPaired = obdConnection.IsDevicePaired(address);
            return isPaired;
        }

        [JavascriptInterface, Export("isDevicePaired")]
        public bool isDevicePaired()
        {
            // This parameterless overload always returns false.
            return false;
        }

        /*****************************
		         * OBD APIS
		         * **************************/
        [JavascriptInterface, Export("executeOBDConnectSequence")]
        public void executeOBDConnectSequence(string deviceId)
        {
            // The static AlternateConnect flag is cleared here and set by ExecuteAeConnection. It
            // therefore reflects whichever connect sequence ran last.
            Android_BT_Connection.AlternateConnect = false;
            string deviceAddress = deviceId;
            // The connect runs on a new Java thread, so the blocking Bluetooth connect does not
            // hold up the bridge call, and script gets control back at once.
            new Java.Lang.Thread(new Java.Lang.Runnable(() =>
                {
                    // Starts as the failure code, so only an explicit success below leads to a new
                    // connection being built.
                    int retVal = VehicleConnectivity.Defines.Error.ERR_FAILED.Code;

                    IsVehicleConnected = false;
                    // The device id "demo_mode" skips Bluetooth entirely and counts as success.
                    if (deviceAddress == "demo_mode")
                    {
                        retVal = VehicleConnectivity.Defines.Error.SUCCESS.Code;
                    }
                    else
                    {
                        // On success, connect also records the address as the last connected
                        // adapter.
                        retVal = connect(deviceAddress);
                    }

                    if (retVal == VehicleConnectivity.Defines.Error.SUCCESS.Code)
                    {
                        // One logger is shared by the protocol object and the vehicle connection
                        // built from it.
                        Logger logger = new Logger("BELTEVO", true, logToFile);
                        IBeltevo beltevo = null;
                        if (deviceAddress != "demo_mode")
                        {

                            // For a real adapter, the protocol object wraps the input and output
                            // streams of the open connection.
                            beltevo = new Beltevo_OBD_Mx_ANDROID(mContext, obdConnection.GetInputStream(), obdConnection.GetOutputStream(), logger, "Bluetooth");
                            SharedComm.Instance.VehicleConnection = new VehicleConnectivity.ADVehicleConnection(beltevo, logger);
                        }
                        else
                        {
                            // In demo mode a mock connection is installed, so later requests work
                            // without hardware.
                            SharedComm.Instance.VehicleConnection = new VehicleConnectivity.ADVehicleMockConnection(logger);

                        }
                    }
                    // These two calls run even after a failed connect. SharedComm then works with
                    // whatever VehicleConnection it already held, and reports through this
                    // instance.
                    SharedComm.Instance.UserInterface = this;
                    SharedComm.Instance.ConnectToVehicle(null);
                })).Start();
        }

        protected int connect(string inDeviceAddress)
        {
            // The connect is attempted with a null second argument.
            int result = obdConnection.ConnectVci(inDeviceAddress, null);

            if (VehicleConnectivity.Defines.Error.SUCCESS.Code == result)
            {
                // Only successful connections are remembered as the last connected adapter.
                setLastConnectedDongle(inDeviceAddress);
            }

            return result;
        }



        [JavascriptInterface, Export("disconnectCurrentId")]
        public int disconnectCurrentId()
        {
            int result = VehicleConnectivity.Defines.Error.ERR_FAILED.Code;

            // The reader service is stopped first because it was given the vehicle connection, so
            // it stops reading before that connection is shut down.
            if (sensorService != null)
            {
                tearDownSensorsReaderService();
            }
            // Wait blocks the bridge thread until SharedComm's disconnect task finishes, and only
            // then is the adapter link closed.
            SharedComm.Instance.Disconnect().Wait();
            // The result is the adapter disconnect code, which always replaces the initial failure
            // value.
            result = obdConnection.DisconnectVci();
            // Clearing the connection makes adVehicleConnection return null until the next connect
            // sequence.
            SharedComm.Instance.VehicleConnection = null;
            return result;
        }

        [JavascriptInterface, Export("getProtocol")]
        public string getProtocol()
        {
            // Requires a vehicle connection installed by one of the connect sequences.
            return this.adVehicleConnection.BusProtocol;
        }

        /// <summary>
        /// Gets the Vehicle Identification Number (VIN).
        /// </summary>
        /// <returns>The VIN.</returns>
        [JavascriptInterface, Export("getVIN")]
        public string getVIN()
        {
            return this.adVehicleConnection.VIN;
        }

        [JavascriptInterface, Export("getTroubleCodes")]
        public string getTroubleCodes()
        {
            // Result blocks until the task completes. Bridge calls run on the WebView's background
            // bridge thread, so the script waits for the answer while the UI thread stays free.
            return SharedComm.Instance.GetTroubleCodes().Result;
        }

        [JavascriptInterface, Export("getPendingTroubleCodes")]
        public string getPendingTroubleCodes()
        {
            return SharedComm.Instance.GetPendingTroubleCodes().Result;
        }

        [JavascriptInterface, Export("clearTroubleCodes")]
        public string clearTroubleCodes()
        {
            // The clear task is not awaited and its outcome is not checked. The returned text is
            // always the message for the SUCCESS code.
            SharedComm.Instance.ClearTroubleCodes();
            return VehicleConnectivity.Defines.Error.getErrorMessage(VehicleConnectivity.Defines.Error.SUCCESS.Code);
        }

        protected void handleErrors(int errCode)
        {
            // Maps each known error code to its own script notification. Any code not listed,
            // including unknown ones, is reported as a dropped vehicle connection.
            if (errCode == VehicleConnectivity.Defines.Error.ERR_DEVICE_NOT_CONNECTED.Code)
            {
                callJSMethod("NativeInterface.connectionDropped()");

            }
            else if (errCode == VehicleConnectivity.Defines.Error.ERR_NO_RESP_ECU.Code)
            {
                callJSMethod("NativeInterface.vehicleConnectionDropped()");
            }
            else if (errCode == VehicleConnectivity.Defines.Error.ERR_NEG_RESP_CONDITIONS.Code)
            {
                callJSMethod("NativeInterface.negRespVehicleConditions()");
            }
            else if (errCode == VehicleConnectivity.Defines.Error.ERR_NEG_RESP.Code)
            {
                callJSMethod("NativeInterface.negativeResponse()");
            }
            else if (errCode == VehicleConnectivity.Defines.Error.ERR_CODES_NOT_CLEARED.Code)
            {
                callJSMethod("NativeInterface.codesNotCleared()");
            }
            else if (errCode == VehicleConnectivity.Defines.Error.ERR_CODES_NOT_CLEARED_CONDITIONS.Code)
            {
                callJSMethod("NativeInterface.codesNotClearedConditions()");
            }
            else
            {
                callJSMethod("NativeInterface.vehicleConnectionDropped()");
            }
        }

        [JavascriptInterface, Export("getSensors")]
        public string getSensors()
        {
            // Blocks until SharedComm returns the sensor graph data.
            return SharedComm.Instance.GetSensorGraphs().Result;
        }
        [JavascriptInterface, Export("startSensorScanning")]
        public void startSensorScanning(string pids)
        {

            Log.Verbose("JavaScriptInterface", "Start PID scanning");
            // The pids string from script is passed on unchanged, so its format is whatever
            // SharedComm expects.
            SharedComm.Instance.StartSensorScanning(pids);
        }

        /// <summary>
        /// Cancels the sensor scanning.
        /// </summary>
		[JavascriptInterface, Export("cancelSensorScanning")]
        public void cancelSensorScanning()
        {
            Log.Verbose("JavaScriptInterface", "Cancel PID Scanning");
            // Stops the scan that startSensorScanning began, through the same SharedComm instance.
            SharedComm.Instance.CancelSensorScanning();
        }

        /// <summary>
        /// Setups the sensors reader service.
        /// </summary>
        [JavascriptInterface, Export("setUpSensorsReaderService")]
        public void setUpSensorsReaderService()
        {

            Log.Verbose("JavaScriptInterface", "Setting up SensorReaderService");
            // The receiver is registered before binding, so broadcasts sent once the service
            // starts reading are not missed.
            IntentFilter filter = new IntentFilter(JavaScriptInterface.RESULT);
            filter.AddAction(JavaScriptInterface.LOSS_COMM_VCI);
            filter.AddAction(JavaScriptInterface.LOSS_COMM_ECU);
            // LocalBroadcastManager keeps these broadcasts inside this app's process.
            Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this.mContext).RegisterReceiver(sensorsUpdateReceiver, filter);
            this.serviceConnection = new VC_ServiceConnection(this);
            // AutoCreate creates the service if it is not running. sensorService is set later,
            // asynchronously, in OnServiceConnected, so it is still null when this method returns.
            this.mContext.BindService(this.serviceIntent, this.serviceConnection, Bind.AutoCreate);

        }

        /// <summary>
        /// Tears down the sensors reader service.
        /// </summary>
        [JavascriptInterface, Export("tearDownSensorsReaderService")]
        public void tearDownSensorsReaderService()
        {

            Log.Verbose("JavaScriptInterface", "tearing down SensorReaderService");
            // Requires sensorService to be non-null, meaning the service connection has already
            // fired. Calling this before that point throws.
            this.sensorService.ShutdownService();
            // Unregistering uses the same static receiver that was registered, so
            // sensorsUpdateReceiver must not have been replaced in between.
            Android.Support.V4.Content.LocalBroadcastManager.GetInstance(mContext).UnregisterReceiver(sensorsUpdateReceiver);
            this.mContext.UnbindService(this.serviceConnection);
            // Clearing both fields lets disconnectCurrentId skip teardown next time and lets
            // setUpSensorsReaderService start again from scratch.
            sensorService = null;
            serviceConnection = null;
        }





        /**
         * 
         * For Emission Monitors   
         */

        /// <summary>
        /// Gets the status of continuous monitors.
        /// </summary>
        /// <returns>The status of continuous monitors.</returns>
        [JavascriptInterface, Export("getStatusOfContinuousMonitors")]
        public string getStatusOfContinuousMonitors()
        {
            // Like the other SharedComm queries, this blocks on Result and hands the returned
            // string to script unchanged.
            return SharedComm.Instance.GetStatusOfContinuousMonitors().Result;
        }

        /// <summary>
        /// Gets the status of non continuous monitors.
        /// </summary>
        /// <returns>The status of non continuous monitors.</returns>
        [JavascriptInterface, Export("getStatusOfNonContinuousMonitors")]
        public string getStatusOfNonContinuousMonitors()
        {
            // Non-continuous monitor status, fetched through the same blocking pattern.
            return SharedComm.Instance.GetStatusOfNonContinuousMonitors().Result;
        }

        [JavascriptInterface, Export("getContinuousEmissionMonitorNames")]
        public string getContinuousEmissionMonitorNames()
        {
            // Returns monitor names rather than statuses, so script can label the status lists.
            return SharedComm.Instance.GetContinuousEmissionMonitorNames().Result;
        }

        [JavascriptInterface, Export("getNonContinuousEmissionMonitorNames")]
        public string getNonContinuousEmissionMonitorNames()
        {
            return SharedComm.Instance.GetNonContinuousEmissionMonitorNames().Result;
        }

        [JavascriptInterface, Export("isMilActive")]
        public bool isMilActive()
        {
            // Returns the malfunction indicator state as a boolean once the task completes.
            return SharedComm.Instance.GetMIL().Result;
        }

        /// <summary>
        /// Checks if the Freeze Frame is available
        /// </summary>
        /// <returns>if Freeze Frame is available</returns>
        [JavascriptInterface, Export("isFreezeFrameDataPresent")]
        public bool isFreezeFrameDataPresent(string frameNum)
        {
            // frameNum arrives as text and is parsed with int.Parse. For example, "0" asks about
            // frame 0, and a non-numeric value throws FormatException.
            return SharedComm.Instance.FreezeFrameDataPresent(int.Parse(frameNum)).Result;
        }

        /// <summary>
        /// Reads the freeze frame data
        /// </summary>
        /// <returns>FreezeFrameData in JSON format</returns>
        [JavascriptInterface, Export("readFreezeFrameData")]
        public string readFreezeFrameData(string frameNum)
        {
            // Frame numbers are parsed the same way as in isFreezeFrameDataPresent.
            return SharedComm.Instance.ReadFreezeFrameData(int.Parse(frameNum)).Result;
        }

        /// <summary>
        /// Start the performance test.
        /// </summary>
        [JavascriptInterface, Export("startPerformanceTest")]
        public void startPerformanceTest()
        {
            Console.WriteLine("Starting OBD Performance Test");
            // Each average reported by the connection is forwarded as a number argument to
            // receiveTestData.
            Action<double> callback = (double avg) =>
            {
                this.callJSMethod("NativeInterface.receiveTestData(" + avg.ToString() + ")");
            };


            Action finished = () =>
            {
                this.callJSMethod("NativeInterface.finishedTest()");
            };

            // Both handlers are attached before the test starts, so the first results and the
            // finish event reach script.
            this.adVehicleConnection.performanceCallback += (object sender, double e) =>
            {
                callback(e);
            };
            this.adVehicleConnection.finishedCallback += (object sender, EventArgs e) =>
            {
                finished();
            };

            // Runs on the connection current at this moment, so a connect sequence must have run
            // first.
            this.adVehicleConnection.StartPerformanceTest();
        }

        /// <summary>
        /// Stops the performance test.
        /// </summary>
        [JavascriptInterface, Export("stopPerformanceTest")]
        public void stopPerformanceTest()
        {
            Console.WriteLine("Stopping OBD Performance Test");
            // Stops the test on the current connection. The handlers attached in
            // startPerformanceTest stay attached.
            adVehicleConnection.StopPerformanceTest();
        }

        #region AE
        [JavascriptInterface, Export("executeAEConnectSequence")]
        public void ExecuteAeConnection(string device)
        {
            Console.WriteLine(device);
            // The flag is set before connect, so the Bluetooth connection uses its alternate
            // connect path for this sequence.
            Android_BT_Connection.AlternateConnect = true;
            // Unlike the OBD sequence, this connects on the calling bridge thread and blocks until
            // the connect returns.
            int retVal = this.connect(device);

            // On failure nothing further happens and script receives no notification.
            if (retVal == VehicleConnectivity.Defines.Error.SUCCESS.Code)
            {
                SharedComm.Instance.UserInterface = this;

                // The connection is installed before AE_Setup, because setup works on SharedComm's
                // current connection.
                SharedComm.Instance.VehicleConnection = new ADVehicleConnectionAE(obdConnection.GetInputStream(), obdConnection.GetOutputStream(), new Logger("BELTEVO", true, logToFile));

                SharedComm.Instance.AE_Setup();
            }
        }

        /// <summary>
        /// Ae sets the interface.
        /// </summary>
        /// <param name="type">Type.</param>
        [JavascriptInterface, Export("aeSetInterface")]
        public void SetAeInterface(string type)
        {
            // This and the following AE methods pass their arguments straight to the matching
            // SharedComm call, adding no validation of their own.
            SharedComm.Instance.AE_SetInterface(type);
        }

        /// <summary>
        /// Ae sets the initialization.
        /// </summary>
        /// <param name="type">Type.</param>
        [JavascriptInterface, Export("aeSetInitialization")]
        public void SetAeInitialization(string type)
        {
            SharedComm.Instance.AE_SetInitialization(type);
        }

        /// <summary>
        /// Ae sets the units.
        /// </summary>
        /// <param name="type">Type.</param>
        [JavascriptInterface, Export("aeSetUnits")]
        public void SetAeUnits(string type)
        {
            SharedComm.Instance.AE_SetUnits(type);
        }

        /// <summary>
        /// Ae gets the V.
        /// </summary>
        /// <returns>The IN.</returns>
        [JavascriptInterface, Export("aeGetVIN")]
        public string GetAeVIN()
        {
            // Blocks until the VIN request completes and returns its text.
            return SharedComm.Instance.AE_RequestVIN().Result;
        }

        /// <summary>
        /// Ae applies the YMME.
        /// </summary>
        /// <returns>The YMME.</returns>
        /// <param name="ymme">Ymme.</param>
        [JavascriptInterface, Export("aeApplyYmme")]
        public void ApplyAeYMME(string ymme)
        {
            // The YMME string is passed with an empty second argument.
            SharedComm.Instance.AE_SetYMME(ymme, "");
           
        }

        /// <summary>
        /// Ae sets the product line.
        /// </summary>
        /// <param name="setting">Setting.</param>
        [JavascriptInterface, Export("aeSetProductLine")]
        public void SetAeProductLine(string setting)
        {
            SharedComm.Instance.AE_SetProductLine(setting);
        }

        /// <summary>
        /// Ae sets the transmission.
        /// </summary>
        /// <param name="setting">Setting.</param>
        [JavascriptInterface, Export("aeSetTransmission")]
        public void SetAeTransmission(string setting)
        {
            SharedComm.Instance.AE_SetTransmission(setting);
        }

        /// <summary>
        /// Ae sets the transfer case.
        /// </summary>
        /// <param name="setting">Setting.</param>
        [JavascriptInterface, Export("aeSetTransferCase")]
        public void SetAeTransferCase(string setting)
        {
            SharedComm.Instance.AE_SetTransferCase(setting);
        }

        /// <summary>
        /// Connects the ae system.
        /// </summary>
        /// <param name="system">System.</param>
        [JavascriptInterface, Export("aeConnectSystem")]
        public void ConnectAeSystem(string system)
        {
            SharedComm.Instance.AE_ConnectToSystem(system);
        }


        /// <summary>
        /// Ae gets the sensors.
        /// </summary>
        [JavascriptInterface, Export("aeGetSensors")]
        public string GetAeSensors()
        {
            return SharedComm.Instance.AE_GetSensors().Result;
        }

        /// <summary>
        /// Ae activates the sensor.
        /// </summary>
        /// <param name="index">Index.</param>
        [JavascriptInterface, Export("aeActivateSensor")]
        public void ActivateAeSensor(short index)
        {
            // The sensor index comes from script as a short, and the same index is used to
            // deactivate the sensor later.
            SharedComm.Instance.AE_ActivateSensor(index);
        }

        /// <summary>
        /// Ae deactivates the sensor.
        /// </summary>
        /// <param name="index">Index.</param>
        [JavascriptInterface, Export("aeDeactivateSensor")]
        public void DeactivateAeSensor(short index)
        {
            SharedComm.Instance.AE_DeactivateSensor(index);
        }

        /// <summary>
        /// Ae stops all sensors.
        /// </summary>
        [JavascriptInterface, Export("aeStopAllSensors")]
        public void StopAeSensors()
        {
            SharedComm.Instance.AE_StopAllSensors();
        }

        /// <summary>
        /// Ae gets the actuations.
        /// </summary>
        /// <returns>The the actuations.</returns>
        [JavascriptInterface, Export("aeGetActuations")]
        public string GetAeActuations()
        {
            // Blocks until SharedComm returns the actuation list.
            return SharedComm.Instance.AE_GetActuations().Result;
        }

        /// <summary>
        /// Ae activates the actuations.
        /// </summary>
        /// <param name="index">Index.</param>
        [JavascriptInterface, Export("aeActivateActuation")]
        public void ActivateAeActuations(short index)
        {
            SharedComm.Instance.AE_ActivateActuation(index);
        }
        /// <summary>
        /// Updates the ae actuation.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="value">Value.</param>
        [JavascriptInterface, Export("aeUpdateActuation")]
        public void UpdateAeActuation(short index, string value)
        {
            // Sends the new value for the actuation at the given index as text.
            SharedComm.Instance.AE_UpdateActuation(index, value);
        }

        /// <summary>
        /// Ae deactivates the actuation.
        /// </summary>
        /// <param name="index">Index.</param>
        [JavascriptInterface, Export("aeDeactivateActuation")]
        public void DeactivateAeActuation(short index)
        {
            SharedComm.Instance.AE_DeactivateActuation(index);
        }

        /// <summary>
        /// Ae stops all actuations.
        /// </summary>
        [JavascriptInterface, Export("aeStopAllActuations")]
        public void StopAeActuations()
        {
            SharedComm.Instance.AE_StopAllActuations();
        }
        #endregion

        /// <summary>
        /// Links the bind request in setUpSensorsReaderService to the running service, and starts
        /// reading as soon as the service is bound.
        /// </summary>
        public class VC_ServiceConnection : Java.Lang.Object, IServiceConnection
        {
            private JavaScriptInterface javaScriptInterface;

            public VC_ServiceConnection(JavaScriptInterface jsInterface)
            {
                this.javaScriptInterface = jsInterface;
            }

            /// <summary>
            /// Does nothing, so after an unexpected service disconnect sensorService still points
            /// at the old service.
            /// </summary>
            public void OnServiceDisconnected(ComponentName name)
            {
            }

            public void OnServiceConnected(ComponentName name, IBinder binder)
            {

                Log.Verbose("JavaScriptInterface", "beltevo service got conected");
                // The binder cast is valid only for the in-process local binder BeltevoService
                // returns. The service receives the vehicle connection current at this moment, so
                // a connect sequence must have installed one before setUpSensorsReaderService is
                // called.
                javaScriptInterface.sensorService = ((BeltevoService.LocalBinder)binder).GetService(javaScriptInterface.mContext, this.javaScriptInterface.adVehicleConnection);
                this.javaScriptInterface.sensorService.StartReadVehicleData();
            }
        }

        /// <summary>
        /// Only a successful result produces a script call; the start, close and error callbacks do
        /// nothing.
        /// </summary>
        public class GetFF_DataHandler : Com.Cymerio.Diagnostics.Util.StatusHandler
        {
            private JavaScriptInterface JS_Interface { get; set; }

            public GetFF_DataHandler(JavaScriptInterface jsInterface)
            {
                this.JS_Interface = jsInterface;
            }

            public override void onDidStart(Message message)
            {

            }

            public override void onDidSucceed(Message message)
            {

                Bundle bundle = message.Data;

                if (bundle != null)
                {
                    // MSG is the bundle key defined by the StatusHandler base class. The value is
                    // placed between single quotes without escaping.
                    string jsonString = bundle.GetString(MSG);

                    JS_Interface.callJSMethod("javascript:cymerioApp.getCurrentView().updateCharts()('" + jsonString + "')");
                }
            }

            public override void onDidClosed(Message message)
            {
            }

            public override void onDidError(Message message)
            {

            }
        }

        /// <summary>
        /// Translates the four lifecycle callbacks of a store-to-file operation into numbered
        /// script notifications, each sent through sendResponse.
        /// </summary>
        public class FF_DataToFileHandler : Com.Cymerio.Diagnostics.Util.StatusHandler
        {
            /// <summary>
            /// Script tells the outcomes apart by these numbers: 0 started, 1 failed, 2 succeeded,
            /// 3 complete.
            /// </summary>
            private const int FILE_STORING_STARTED = 0;
            private const int FILE_STORING_FAILED = 1;
            private const int FILE_STORING_SUCCEEDED = 2;
            private const int FILE_STORING_COMPLETE = 3;

            public FF_DataToFileHandler(JavaScriptInterface jsInterface)
            {
                JS_Interface = jsInterface;
            }

            private JavaScriptInterface JS_Interface { get; set; }

            public override void onDidStart(Message message)
            {

                // This check is always true, so a started notification is always sent.
                if (JavaScriptInterface.methodToBeCalled.Trim().Length > 0)
                {
                    sendResponse(FILE_STORING_STARTED, "");
                }
            }

            public override void onDidSucceed(Message message)
            {

                // Success is logged on the native side as well as reported to script.
                Log.Info(JavaScriptInterface.TAG, "File stored");
                if (JavaScriptInterface.methodToBeCalled.Trim().Length > 0)
                {
                    sendResponse(FILE_STORING_SUCCEEDED, "");
                }
            }

            public override void onDidClosed(Message message)
            {

                if (JavaScriptInterface.methodToBeCalled.Trim().Length > 0)
                {
                    sendResponse(FILE_STORING_COMPLETE, "");
                }
            }

            public override void onDidError(Message message)
            {

                if (JavaScriptInterface.methodToBeCalled.Trim().Length > 0)
                {
                    // A failure is reported only when the message carries a bundle, and the error
                    // text is read from the MSG key.
                    Bundle bundle = message.Data;
                    if (bundle != null)
                    {
                        sendResponse(FILE_STORING_FAILED, bundle.GetString(MSG));
                    }
                }

            }

            /// <summary>
            /// Sends the response.
            /// </summary>
            /// <returns><c>true</c> if response has been sent, <c>false</c> otherwise.</returns>
            /// <param name="messageType">Message type.</param>
            /// <param name="message">Message.</param>
            private bool sendResponse(int messageType, String message)
            {
                // Builds an object with msg_type and the message under the MSG key. For example, a
                // success gives msg_type 2 with an empty message.
                JSONObject jsonObj = null;

                try
                {
                    jsonObj = new JSONObject();
                    jsonObj.Put("msg_type", messageType);
                    jsonObj.Put(MSG, message);

                    // The JSON text is placed between single quotes. The call returns true once
                    // the script call has been queued, not once the script has run.
                    JS_Interface.callJSMethod("javascript:cymerioApp.getCurrentView().updateCharts()('" + jsonObj.ToString() + "')");
                    return true;
                }
                catch (JSONException je)
                {
                    // A JSON error is logged under this class's tag and the method returns false.
                    // No script call is made in that case.
                    if (je != null)
                    {
                        Log.Error(JavaScriptInterface.TAG, je.Message);
                    }
                }
                return false;
            }
        }
    }
}
