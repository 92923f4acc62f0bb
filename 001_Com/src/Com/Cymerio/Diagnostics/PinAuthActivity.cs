/*
 * Start screen that either registers the device with a name and PIN or re-authenticates a stored
 * device token, then takes the user through a disclaimer and terms before opening
 * DiagnosticsProActivity. OnCreate reads the server settings from the environment.js asset and
 * wires up the views. PerformChecks then runs on a worker thread: it shows the disclaimer, sends a
 * HEAD request with the stored token, and routes to the terms, an error alert or the clear-token
 * option. Submitting the form runs Register on a worker thread, which stores the encrypted token
 * on success. View changes are posted back with RunOnUiThread.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Webkit;
using Android.Widget;
using Com.Cymerio.Diagnostics.Net;
using Com.Cymerio.Diagnostics.Util;
using Java.Nio.Charset;
using Java.Util;
using Org.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Security.Cryptography;

namespace Com.Cymerio.Diagnostics {
    [Activity(
        Theme = "@android:style/Theme.NoTitleBar",
        MainLauncher = true,
        ScreenOrientation = ScreenOrientation.Landscape
    )]

    public class PinAuthActivity : Activity, View.IOnKeyListener {
        /// <summary>
        /// The same password is passed to encryptWithPassword in Register and to
        /// decryptUsingPassword in PerformChecks, for the token stored under "UUID".
        /// </summary>
        private const string CYMERIO_UUID_SECRET = "CYMERIO_UUID_SECRET";
        /// <summary>
        /// These stay empty until LoadControls fills the host and path fields from environment.js
        /// and joins each pair into its _BASE field.
        /// </summary>
        private string CAR_LOOKUP_HOST = "";
        private string CAR_LOOKUP_PATH = "";
        private string CAR_LOOKUP_BASE = "";
        private string REPAIR_INFO_HOST = "";
        private string REPAIR_INFO_PATH = "";
        private string REPAIR_INFO_BASE = "";

        public const string PIN_REQUEST = "http://support.example/mobile-pin-request";
        public const string AUTHENTICATE_PATH = "/auth-check/";
        public const string REGISTER_PATH = "/register";
        /// <summary>
        /// MakeWebRequest returns this value when the request got no HTTP response at all; callers
        /// compare against it to decide whether to show the connection alert.
        /// </summary>
        public const string SERVER_UNREACHABLE = "Unreachable";

        private ImageView splash;
        private EditText nameInput;
        private EditText pinInput;
        private Button submitBtn;
        private TextView requestBtn;
        private TextView clearBtn;
        private TextView pinCaption;
        private TextView clearCaption;
        private LinearLayout background;
        // Event receiver for network status
        private NetworkStatusReceiver networkStatus;
        /// <summary>
        /// Set last in LoadControls. The network-change handler runs the checks only once this is
        /// true, because PerformChecks needs the request base and the views.
        /// </summary>
        private Boolean controlsLoaded = false;
        private LinearLayout disclaimerLayout;
        private Button disclaimerAccept;
        private Button disclaimerReject;
        private LinearLayout termsLayout;
        private Button termsAccept;
        private Button termsReject;
        /// <summary>
        /// Calling Finish after StartActivity removes this screen, so Back from the main screen
        /// does not return to the PIN form.
        /// </summary>
        private void LoadMainActivity() {
            StartActivity(typeof(DiagnosticsProActivity));
            Finish();
        }
        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);
            // The receiver is registered before the layout is set; controlsLoaded stops early
            // broadcasts from starting the checks.
            networkStatus = new NetworkStatusReceiver();
            networkStatus.OnNetworkStatusChange += NetworkStatus_OnNetworkStatusChange;
            RegisterReceiver(networkStatus, new IntentFilter("android.net.conn.CONNECTIVITY_CHANGE"));
            // Storage must have its context before PerformChecks or the button handlers read or
            // write stored flags and tokens.
            Storage.SetContext(Android.App.Application.Context);
            SetContentView(Resource.Layout.pin_authentication);
            // The controls (and the terms WebView) are set up here on the UI thread; only the
            // checks, which talk to the server, run on a worker thread.
            LoadControls();
            new Thread(() => {
                PerformChecks();
            }).Start();
        }


        /// <summary>
        /// A reconnect reruns the full checks, including the disclaimer and the authentication
        /// request.
        /// </summary>
        private void NetworkStatus_OnNetworkStatusChange(object sender, bool connected) {
            // The broadcast arrives on the UI thread; the checks' request runs on a worker thread.
            if (connected && controlsLoaded)
                new Thread(PerformChecks).Start();
        }

        private void LoadControls() {
            // Each line of the asset is matched by its prefix, and the value is taken from between
            // the first pair of single quotes. For example, var REPAIR_INFO_PATH = '/api'; splits
            // into three parts, and index 1 gives /api. Lines that match no prefix are ignored,
            // and a missing setting leaves its field empty.
            using (StreamReader reader = new StreamReader(Assets.Open("environment.js"))) {
                string line = reader.ReadToEnd();
                string[] settings = line.Split('\n');
                foreach (string option in settings) {
			        if ( option.StartsWith("var CAR_LOOKUP_HOST") ) { CAR_LOOKUP_HOST = option.Split('\'')[1]; }
			        else if ( option.StartsWith("var CAR_LOOKUP_PATH") ) { CAR_LOOKUP_PATH = option.Split('\'')[1]; }
			        else if ( option.StartsWith("var REPAIR_INFO_HOST") ) { REPAIR_INFO_HOST = option.Split('\'')[1]; }
			        else if ( option.StartsWith("var REPAIR_INFO_PATH") ) { REPAIR_INFO_PATH = option.Split('\'')[1]; } 
			    }
            }

            // Each base is the host followed by the path, so host h and path /api give h/api.
            // AUTHENTICATE_PATH or REGISTER_PATH is appended to this base later.
            CAR_LOOKUP_BASE = CAR_LOOKUP_HOST + CAR_LOOKUP_PATH;
            REPAIR_INFO_BASE = REPAIR_INFO_HOST + REPAIR_INFO_PATH;
            background = FindViewById<LinearLayout>(Resource.Id.pinLayout);
            splash = FindViewById<ImageView>(Resource.Id.imageSplash);
            nameInput = FindViewById<EditText>(Resource.Id.editTextName);
            pinInput = FindViewById<EditText>(Resource.Id.editTextPin);
            submitBtn = FindViewById<Button>(Resource.Id.buttonSubmit);
            requestBtn = FindViewById<TextView>(Resource.Id.textViewRequestPin);
            clearBtn = FindViewById<TextView>(Resource.Id.textViewClearPin);
            clearCaption = FindViewById<TextView>(Resource.Id.textViewClearWarning);
            pinCaption = FindViewById<TextView>(Resource.Id.textViewPinCaption);

            // Reset text fields when losing focus
            background.FocusChange += HideKeyboardOnFocus;
            // Both inputs show their Tag text as a placeholder; EditTextClicked clears it on focus
            // and restores it when the field is left blank.
            nameInput.FocusChange += EditTextClicked;
            pinInput.FocusChange += EditTextClicked;
            // The key listener lets Enter in the PIN field submit the form.
            pinInput.SetOnKeyListener(this);

            submitBtn.Click += submitBtn_Click;
            submitBtn.FocusChange += HideKeyboardOnFocus;

            requestBtn.Click += (sender, e) =>
            {
                // Recolours the link with its highlight colour, then offers a choice of apps to
                // open the PIN request page.
                requestBtn.SetTextColor(requestBtn.HighlightColor);
                OpenInBrowser(PIN_REQUEST);
            };
            clearBtn.Click += clearBtn_Click;

            disclaimerLayout = FindViewById<LinearLayout>(Resource.Id.disclaimerContainer);
            disclaimerAccept = FindViewById<Button>(Resource.Id.disclaimerButton);
            disclaimerReject = FindViewById<Button>(Resource.Id.disclaimerBtnNegative);
            var disclaimerText = (TextView)FindViewById(Resource.Id.disclaimerText);
            disclaimerText.MovementMethod = new ScrollingMovementMethod();

            disclaimerAccept.Click += (sender, e) =>
            {
                // ShowDisclaimer reads this flag, so an accepted disclaimer is not shown again on
                // later launches.
                Storage.StoreBoolean(true, "disclaimer_accepted", "DiagnosticsProActivity");
                disclaimerLayout.Visibility = ViewStates.Gone;
            };

            disclaimerReject.Click += (sender, e) =>
            {
                // Rejecting either the disclaimer or the terms closes this activity without
                // opening the main screen.
                Finish();
            };

            var webView = FindViewById<WebView>(Resource.Id.termsWebView);
            // The terms page is loaded from the app's assets here, before ShowTerms makes its
            // container visible.
            webView.LoadUrl("file:///android_asset/tsandcs.html");
            termsLayout = FindViewById<LinearLayout>(Resource.Id.termsContainer);
            termsAccept = FindViewById<Button>(Resource.Id.termsButton);
            termsReject = FindViewById<Button>(Resource.Id.termsBtnNegative);

            termsAccept.Click += (sender, e) =>
            {
                // Accepting the terms records the flag and moves on to the main screen; when the
                // flag is already set, ShowTerms goes straight there.
                Storage.StoreBoolean(true, "terms_and_condition_accepted", "DiagnosticsProActivity");
                termsLayout.Visibility = ViewStates.Gone;
                LoadMainActivity();
            };

            termsReject.Click += (sender, e) =>
            {
                Finish();
            };
            controlsLoaded = true;
        }

         

        /// <summary>
        /// Runs on a worker thread, so all UI work is posted with RunOnUiThread. The disclaimer is
        /// queued first, so it appears whatever the server answers.
        /// </summary>
        private void PerformChecks() {
            RunOnUiThread(() => {
                ShowDisclaimer();
            });

            // If a device token is already stored, authenticate it with the server
            string authToken = Storage.GetString("UUID", "DiagnosticsProActivity");
			        // An empty stored token, as left by ClearToken, skips authentication and only
			        // hides the splash, which leaves the registration form usable.
			        if ( authToken != "" )
			        {
                string decryptedActivationUUID = authToken.decryptUsingPassword(CYMERIO_UUID_SECRET);
				        // The Basic credentials use the decrypted device identifier as the user
				        // and CYMERIO as the password. For example, AND-XYZ becomes
				        // AND-XYZ:CYMERIO, and its ASCII bytes are then Base64-encoded.
				        string encodedCombo = decryptedActivationUUID + ":CYMERIO";

				        var headers = new Dictionary<string, string>();
				        headers.Add("Authorization", "Basic " + (System.Text.Encoding.ASCII.GetBytes( encodedCombo ).toBase64()));

                // A HEAD request with no body and a 15 s timeout. Because Accept is text/plain,
                // MakeWebRequest skips its JSON description parsing and reports only a <p> text or
                // the status name.
                var result = MakeWebRequest(REPAIR_INFO_BASE + AUTHENTICATE_PATH, headers, null, "application/json", "HEAD", "text/plain", 15000);
                        System.Action action = null;
                // MakeWebRequest reports success as the name of the status enum, so only a 200
                // response yields "OK"; any other string is treated as a failure.
                if (result == System.Net.HttpStatusCode.OK.ToString())
                { /*Authenticated (200) status. Bring up Terms of Condition*/
                    action = () => {
                        ShowTerms();
                    };
                    RunOnUiThread(action);
                    // Returning here keeps the splash up, because ShowTerms either shows it
                    // together with the terms or leaves this activity.
                    return;
                }
                else if (result == SERVER_UNREACHABLE)
                {
                    action = () => {
                        ShowSimpleAlert("Internet connection could not be established. Try reconnecting. If the problem continues please contact customer support at (800) 555-0100.", "Internet Unavailable");
                    };
                    RunOnUiThread(action);
                }
                else
                {
                    // A rejected token hides the registration controls and offers only the clear
                    // option; ClearToken reverses exactly these visibility changes.
                    action = () => {
                        ShowSimpleAlert(@"The device could not be authenticated. Please contact CYMERIO Support at (800) 555-0100 for assistance.", "Authentication Failure");
                        pinInput.Visibility = ViewStates.Gone;
                        nameInput.Visibility = ViewStates.Gone;
                        pinCaption.Visibility = ViewStates.Gone;
                        submitBtn.Visibility = ViewStates.Gone;
                        requestBtn.Visibility = ViewStates.Gone;
                        clearCaption.Visibility = ViewStates.Visible;
                        clearBtn.Visibility = ViewStates.Visible;
                    };
                    RunOnUiThread(action);
                }
            }
            // Reached when there is no token, when the server was unreachable, or when
            // authentication failed.
            RunOnUiThread(() => {
                SetSplashVisible(false);
            });
        }

        private void ShowDisclaimer() {
            var disclaimerAccepted = Storage.GetBoolean("disclaimer_accepted", "DiagnosticsProActivity");
            if (!disclaimerAccepted)
            {
                // This only shows the disclaimer; the accept handler is what hides it.
                disclaimerLayout.Visibility = ViewStates.Visible;
            }
        }

        private void ShowTerms() {
            var termsAccepted = Storage.GetBoolean("terms_and_condition_accepted", "DiagnosticsProActivity");
            if (!termsAccepted) {
                // The splash is made visible together with the terms container.
                termsLayout.Visibility = ViewStates.Visible;
                splash.Visibility = ViewStates.Visible;
            }
            else {
                LoadMainActivity();
            }
        }


        /// <summary>
        /// Resetting needs confirmation: Confirm calls ClearToken and Cancel does nothing.
        /// </summary>
        private void clearBtn_Click(object sender, System.EventArgs e) {
            var alertBuilder = new AlertDialog.Builder(this);
            AlertDialog dialog = alertBuilder.Create();
            dialog.SetMessage("Resetting this device may cause additional charges on your account. Please contact CYMERIO Support (800) 555-0100 for assistance before resetting this device. Continue resetting this device?");
            dialog.SetTitle("WARNING");
            dialog.SetButton("Confirm", ClearToken);
            dialog.SetButton2("Cancel", (s, ev) => { });
            RunOnUiThread(() => {
                dialog.Show();
            });
        }

        private void ClearToken(object sender, Android.Content.DialogClickEventArgs e) {
            // Blanking the stored token makes the next PerformChecks skip authentication, so the
            // device has to register again with a PIN.
            Storage.StoreString("", "UUID", "DiagnosticsProActivity");
            Storage.StoreString("", "device_name", "DiagnosticsProActivity");

            RunOnUiThread(() => {
                pinInput.Visibility = ViewStates.Visible;
                nameInput.Visibility = ViewStates.Visible;
                pinCaption.Visibility = ViewStates.Visible;
                submitBtn.Visibility = ViewStates.Visible;
                requestBtn.Visibility = ViewStates.Visible;
                clearCaption.Visibility = ViewStates.Gone;
                clearBtn.Visibility = ViewStates.Gone;
            });
        }


        void submitBtn_Click(object sender, System.EventArgs e) {
            // Text equal to the Tag is the placeholder, so it counts as empty. OnKey also calls
            // this method with a null sender and null args, which are not used.
            if (nameInput.Text == nameInput.Tag.ToString() || string.IsNullOrEmpty(nameInput.Text)) {
                ShowSimpleAlert("Please enter a unique device name.", "Device Name Required");
                return;
            }
            if (pinInput.Text == pinInput.Tag.ToString() || string.IsNullOrEmpty(pinInput.Text)) {
                ShowSimpleAlert("Enter a valid PIN number. If you do not have a PIN number please contact CYMERIO Support at (800) 555-0100 for assistance.", "PIN Required");
                return;
            }

            // Clear the Focus from the Edit Text, so when the user presses submit again, 
            // another event is sent to the underlying activity
            submitBtn.RequestFocusFromTouch();
            // The splash is shown before the worker starts. Register lowers it on failure, and on
            // success ShowTerms keeps it up.
            SetSplashVisible(true);
            new Thread(new ThreadStart(() => {
                Register();
            })).Start();
        }

        private void Register() {

            // A new identifier, AND- followed by an upper-case random UUID, is generated on every
            // submit and is stored only if the server returns 200.
            var uuid = "AND-" + UUID.RandomUUID().ToString().ToUpper();
            var data = new Dictionary<string, string>();
            data.Add("deviceIdentifier", uuid);
            data.Add("deviceName", nameInput.Text);
            data.Add("activationPIN", pinInput.Text);
            // The body becomes {"deviceIdentifier":"AND-…","deviceName":"…","activationPIN":"…"}.
            // Because Accept is JSON, an error description from the server comes back as result.
            var result = MakeWebRequest(REPAIR_INFO_BASE + REGISTER_PATH, null, data, "application/json", "POST", "application/json", 15000);
            System.Action action = null;
            if (result == System.Net.HttpStatusCode.OK.ToString())
            {
                // The identifier is stored encrypted, while the device name is stored exactly as
                // typed.
                var encrypted = uuid.encryptWithPassword(CYMERIO_UUID_SECRET);
                Storage.StoreString(encrypted, "UUID", "DiagnosticsProActivity");
                Storage.StoreString(nameInput.Text, "device_name", "DiagnosticsProActivity");

                action = () => {
                    ShowTerms();
                };
                RunOnUiThread(action);
                return;
            }
            else if (result == SERVER_UNREACHABLE)
            {
                action = () => {
                    ShowSimpleAlert("Internet connection could not be established. Try reconnecting. If the problem continues please contact customer support at (800) 555-0100.", "Internet Unavailable");
                    SetSplashVisible(false);
                };
                RunOnUiThread(action);
                return;
            }
            else
            {
                // Here result holds the server's description text or the status name, shown as an
                // untitled alert.
                action = () => {
                    ShowSimpleAlert(result);
                    SetSplashVisible(false);
                };
            }
            // Only the last branch reaches this line; the other branches post their own action and
            // return.
            RunOnUiThread(action);
        }

        void SetSplashVisible(bool visible) {
            // While shown, the splash is also focusable and clickable, so it takes the touches on
            // its area. Using Invisible rather than Gone keeps its space in the layout.
            splash.Focusable = visible;
            splash.Clickable = visible;
            splash.Visibility = visible ? ViewStates.Visible : ViewStates.Invisible;
        }

        /// <summary>
        /// Removes the default string when user clicks and sets it back in if they don't.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void EditTextClicked(object sender, View.FocusChangeEventArgs e) {
            var editText = (EditText)sender;

            // Only the untouched placeholder is cleared, so text the user has typed survives when
            // the field is focused again.
            if (e.HasFocus && editText.Text == editText.Tag.ToString()) {
                editText.Text = "";
                editText.SetTextColor(Color.Black);
            }
            else if (!e.HasFocus && string.IsNullOrWhiteSpace(editText.Text)) {
                // Text that is blank or only whitespace when focus is lost is replaced by the
                // placeholder in grey (170,170,170), which submitBtn_Click then treats as empty.
                editText.SetTextColor(new Color(170, 170, 170));
                editText.Text = editText.Tag.ToString();
            }
        }

        /// <summary>
        /// Hides the soft keyboard when the view gains focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HideKeyboardOnFocus(object sender, View.FocusChangeEventArgs e) {
            if (e.HasFocus) {
                var imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow((sender as View).WindowToken, HideSoftInputFlags.None);
            }
        }


        public void OpenInBrowser(string url) {
            var uri = Android.Net.Uri.Parse(url);
            var intent = new Intent(Intent.ActionView);
            intent.SetData(uri);
            // The chooser lets the user pick which app opens the link, even when a default app is
            // set.
            var chooser = Android.Content.Intent.CreateChooser(intent, "Open with");
            this.StartActivity(chooser);
        }

        public void ShowSimpleAlert(string message, string title = "") {
            var alertBuilder = new AlertDialog.Builder(this);
            AlertDialog dialog = alertBuilder.Create();
            dialog.SetMessage(message);
            // An empty title leaves the dialog without a title.
            if (title != "")
                dialog.SetTitle(title);
            dialog.SetButton("OK", (s, ev) => { });
            // Posting Show to the UI thread lets worker code request alerts.
            RunOnUiThread(() => {
                dialog.Show();
            });
        }

        public bool OnKey(View v, [GeneratedEnum] Keycode keyCode, KeyEvent e) {
            // Only key-down events count, and only while Submit is visible, so Enter does nothing
            // after an authentication failure has hidden the form.
            if (e.Action == KeyEventActions.Down && submitBtn.Visibility == ViewStates.Visible) {
                // Enter or key code 160 submits the form, and returning true consumes the key; any
                // other key falls through to the default handling.
                if (keyCode == Keycode.Enter || (int)keyCode == 160)
                {
                    submitBtn_Click(null, null);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a status string instead of throwing. On success this is the HttpStatusCode name.
        /// When no response arrived it is SERVER_UNREACHABLE. For an HTTP error it is a description
        /// taken from the error body when one is found, and otherwise the error's status name.
        /// </summary>
        public string MakeWebRequest(string url, Dictionary<string, string> headers, Dictionary<string, string> data, string content = "application/json", string method = "POST", string accept = "application/json", int timeout = 15000) {
            var resp = "";
            try {
                var webRequest = (HttpWebRequest)WebRequest.Create(url);

                webRequest.Timeout = timeout;
                // Passing an empty string for content, method or accept leaves that request
                // property unset.
                if (content != "")
                    webRequest.ContentType = content;
                if (method != "")
                    webRequest.Method = method;
                if (accept != "")
                    webRequest.Accept = accept;

                if (headers != null)
                    foreach (var header in headers)
                        webRequest.Headers.Add(header.Key, header.Value);

                if (data != null) {
                    // Builds a flat JSON object by hand: each pair adds "key":"value",, and the
                    // trailing comma is dropped before the closing brace, giving for example
                    // {"a":"1","b":"2"}. Values are inserted exactly as given.
                    string datastring = "{";
                    foreach (var d in data) {
                        datastring += "\"" + d.Key + "\":\"" + d.Value + "\",";
                    }
                    datastring = datastring.Remove(datastring.Length - 1) + "}";
                    // The body has to be written before GetResponse sends the request.
                    using (var streamWriter = new StreamWriter(webRequest.GetRequestStream())) {
                        streamWriter.Write(datastring);
                        streamWriter.Flush();
                        streamWriter.Close();
                    }
                }

                // HttpWebRequest throws WebException for error statuses, so this line is reached
                // only for responses that are not errors.
                var webResponse = (HttpWebResponse)webRequest.GetResponse();
                resp = webResponse.StatusCode.ToString();
            }
            catch (WebException we) {

                var message = "";

                // A WebException without a Response means no HTTP answer arrived at all, as with a
                // timeout or a failed connection.
                if (we.Response == null) {
                    resp = SERVER_UNREACHABLE;
                } else {
                    using (var streamReader = new StreamReader(we.Response.GetResponseStream())) {
                        message = streamReader.ReadToEnd();
                    }
                    if (accept == "application/json" && message.Contains("description")) {
                        // For example, {"code":5,"description":"Invalid PIN"} is cut to start at
                        // "description":. Splitting that on double quotes gives an empty part,
                        // description, :, Invalid PIN and }, so index 3 is Invalid PIN.
                        var descriptionObj = message.Substring(message.IndexOf("\"description\":"));
                        // The value is the text between the next pair of quotes, whether or not
                        // another field follows it.
                        resp = descriptionObj.Split('"')[3];
                    } else if (message.Contains("<p>")) {
                        // Takes the text of the first paragraph: <html><p>Bad request</p></html>
                        // is cut to <p>Bad request, and removing the tag leaves Bad request.
                        var descriptionObj = message.Substring(message.IndexOf("<p>"));
                        var description = descriptionObj.Substring(0, descriptionObj.IndexOf("</p>"));
                        resp = description.Replace("<p>", "");
                    } else
                        resp = ((HttpWebResponse)we.Response).StatusCode.ToString();
                }
            }

            return resp;
        }
    }

    /// <summary>
    /// Raises OnNetworkStatusChange with connected set to the inverse of noConnectivity, so a
    /// missing extra counts as connected. When nothing is subscribed, the broadcast is ignored.
    /// </summary>
    public class NetworkStatusReceiver : BroadcastReceiver {
        public event EventHandler<bool> OnNetworkStatusChange;
        public override void OnReceive(Context context, Intent intent) {
            var noConnection = intent.GetBooleanExtra("noConnectivity", false);
            if (OnNetworkStatusChange != null)
                OnNetworkStatusChange(this, !noConnection);
        }
    }
}
