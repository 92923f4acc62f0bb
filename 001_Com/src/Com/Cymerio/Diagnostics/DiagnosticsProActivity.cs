/*
 * Hosts the app's web interface: a WebView loading a bundled HTML page, with a JavaScriptInterface
 * exposed to its scripts as NativeInterface so the page can reach native Bluetooth, barcode
 * scanning and other features. Results that arrive through Android callbacks, such as the
 * Bluetooth-enable prompt and the scanner activity, are turned into status codes or JSON and
 * passed back through the same interface. Network changes are watched from creation to
 * destruction. The Bluetooth status receiver is registered again on every start and reads the
 * visible flag through IsVisible, so it can unregister itself when the activity is not on screen.
 * The nested AD_WebViewClient answers authentication, SSL and link events for the page.
 */
using Android.Content.PM;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using System;
using Android.Net.Http;
using Android.Net;
using Android.Views;
using VehicleConnectivity;
using VehicleConnectivity.Defines;
using Android.Util;
using Com.Cymerio.Diagnostics.Net;
using Org.Json;

namespace Com.Cymerio.Diagnostics {
    [Activity ( MainLauncher = false, ScreenOrientation = ScreenOrientation.SensorLandscape, Theme = "@android:style/Theme.NoTitleBar", HardwareAccelerated = true, LaunchMode = LaunchMode.SingleTask)]
    [IntentFilter(new [] { Intent.ActionView}, DataScheme = "addiag", DataHost = "", Categories = new [] {Intent.CategoryDefault})]
    public class DiagnosticsProActivity : Activity
	{
        private string HOME_URL;
		private int REQUEST_BARCODE_SCAN;
		private WebView webView;
		private WebSettings webSettings;
		private BroadcastReceiver networkChangeReceiver;
		private BroadcastReceiver bluetoothStatusChangeReceiver;
		private SoftInput softInputMode;
		private JavaScriptInterface javaScriptInterface;
		private static readonly string JS_INTERFACE_NAME = "NativeInterface";
		private static readonly string AUTOMATION_INTERFACE_NAME = "AutomationInterface";
		public static readonly string TAG = "CYMERIO";
        private bool goingBack = false;
        // True between OnStart and OnStop; the Bluetooth status receiver reads it through
        // IsVisible.
        private bool visible = false;


        public JavaScriptInterface JScriptInterface { get { return javaScriptInterface; }}

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Log.Verbose (TAG, "onCreate");
            SetContentView(Resource.Layout.bootstrap_activity);
            
            HOME_URL = "file:///android_asset/index.html";
			// The current connectivity is recorded before the receiver is registered, so the
			// status is set even if no change broadcast ever arrives.
			SetNetworkStatus ();
			networkChangeReceiver = new NetworkChangeReceiver ();
			this.RegisterReceiver(networkChangeReceiver, new IntentFilter("android.net.conn.CONNECTIVITY_CHANGE"));
            webView = FindViewById<WebView>(Resource.Id.webview);
      		webSettings = webView.Settings;
			webSettings.DomStorageEnabled = true;
			webSettings.DatabaseEnabled = true;
			if (Build.VERSION.SdkInt < BuildVersionCodes.Kitkat) { //Kitkat and above sets location automatically
				webSettings.DatabasePath = "/data/data/" + webView.Context.PackageName + "/databases/";
			}
			webSettings.JavaScriptEnabled = true;
			webSettings.AllowUniversalAccessFromFileURLs = true;
			webSettings.AllowFileAccessFromFileURLs = true;
			webSettings.SetRenderPriority (WebSettings.RenderPriority.High);
			webSettings.SetPluginState (WebSettings.PluginState.OnDemand);
			webSettings.UserAgentString = "CYMERIO_MOBILE_8675309 (audience:pro; minYear:1982; maxYear:0; ga:Android)";
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Jellybean)
            {
          	  webSettings.AllowUniversalAccessFromFileURLs = true;
            }
            // Remote debugging of the page is switched on only for debuggable builds on KitKat or
            // later.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat && (ApplicationInfo.Flags & ApplicationInfoFlags.Debuggable) != 0)
            {
            	WebView.SetWebContentsDebuggingEnabled (true);
			}

			// The bridge object is created before the Bluetooth receiver because the receiver is
			// given it. It is also added before LoadUrl so the first page load already sees
			// NativeInterface.
			javaScriptInterface = new JavaScriptInterface (this, webView);
            webView.AddJavascriptInterface(javaScriptInterface, JS_INTERFACE_NAME);
            bluetoothStatusChangeReceiver = new Bluetooth.BluetoothStatusChangeReceiver(javaScriptInterface, this);
	        webView.SetWebChromeClient(new WebChromeClient ());
      	    webView.SetWebViewClient(new AD_WebViewClient(this));
      	    webView.LoadUrl(HOME_URL);
			webView.SetBackgroundColor (new Android.Graphics.Color(0x1000000));
		}

		void webView_LongClick (object sender, View.LongClickEventArgs e)
		{
		}


       

		public override void OnBackPressed ()
        {
            // Back steps through the WebView's own history first, and only when none is left does
            // the activity handle the press.
            if (webView.CanGoBack()){
              webView.GoBack();
            }	
            else    
              base.OnBackPressed();
        }
        

    	public override void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
		}
		

        private void SetNetworkStatus()
        {
          
            bool isConnected = NetworkUtility.isNetworkAvailable (this);
            NetworkUtility.updateNetworkStatus(isConnected);
        }

        // Request code for the Bluetooth-enable prompt; OnActivityResult uses it to tell that
        // result apart from the barcode scan.
        int REQUEST_ENABLE_BT = 1;

        public void EnableDeviceBluetooth()
        {
            Intent adapterReqIntent = new Intent(BluetoothAdapter.ActionRequestEnable);
            StartActivityForResult(adapterReqIntent, REQUEST_ENABLE_BT);


        }


        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Check which request we're responding to
            if (requestCode == REQUEST_ENABLE_BT)
            {
				// Starts as the failed code, but both branches below overwrite it: cancel maps to
				// the canceled code, and any other result maps to success.
				int status = Error.ERR_FAILED.Code;
                // Make sure the request was successful       
                if (resultCode == Result.Canceled)
                {
                    //BT not enabled by Users.
                    Log.Info("VCJSInterface", "User Responded Cancel or error occurred. BT is not enabled.");
					status =Error.COM_ERR_ACTION_CANCELED.Code;
                }
                else
                {
                    Log.Info("VCJSInterface", "BT enable Success");
					status = Error.SUCCESS.Code;
                }
                javaScriptInterface.onBTEnableActivityResultCallback(status);
            }
			// REQUEST_BARCODE_SCAN is never assigned here, so it holds the field default 0, which
			// differs from REQUEST_ENABLE_BT and keeps the two results apart.
			if (requestCode == REQUEST_BARCODE_SCAN) {
				string resultString = "";
				string outputData = "";
				int status = 0;
				if (resultCode == Result.Ok) {
					resultString = data.GetStringExtra ("KEY_SCAN_RESULT");
				} else {
					// A cancelled or failed scan sends nothing back to the page.
					return;
				}
				if (resultString == "TIME_OUT") {
					resultString = "";
					status = 1;
				} else if (resultString == "CAMERA_UNAVAILABLE") {
					resultString = "";
					status = 2;
				}
				// Keys are unquoted, and the value is single-quoted and escaped by
				// JsonConvert.ToString, so a TIME_OUT result becomes {vin: '', error: 1}.
				outputData = "{"+string.Format("vin: {0}, error: {1}", Newtonsoft.Json.JsonConvert.ToString(resultString ?? "", '\''), status)+"}";
				javaScriptInterface.vinScanResultCallback (outputData);
			}
        }

		public void SetUserAgent (string userAgent) {
			webSettings.UserAgentString = userAgent;
		}

        public WebView GetWebView()
        {
          return webView;
        }

		protected override void OnDestroy ()
		{
			base.OnDestroy();
			Log.Verbose (TAG, "OnDestroy");
            this.UnregisterReceiver(networkChangeReceiver);
            // The Bluetooth receiver may already have unregistered itself.
            try { this.UnregisterReceiver(bluetoothStatusChangeReceiver); } catch (Java.Lang.IllegalArgumentException) { }
		}

        protected override void OnStart()
        {
            base.OnStart();
            
			Log.Verbose (TAG, "OnStart");
            IntentFilter btStatusChangeIntentFilter = new IntentFilter();
            btStatusChangeIntentFilter.AddAction(BluetoothDevice.ActionAclDisconnected);
            btStatusChangeIntentFilter.AddAction(BluetoothAdapter.ActionStateChanged);
            btStatusChangeIntentFilter.AddAction(BluetoothDevice.ActionBondStateChanged);
            // The receiver stays registered while stopped; an earlier start's registration is replaced, not doubled.
            try { this.UnregisterReceiver(bluetoothStatusChangeReceiver); } catch (Java.Lang.IllegalArgumentException) { }
            this.RegisterReceiver(bluetoothStatusChangeReceiver, new IntentFilter(btStatusChangeIntentFilter));
            visible = true;
        }

		protected override void OnResume ()
		{
			base.OnResume();
			Log.Verbose (TAG, "OnResume");

		}

		protected override void OnPause ()
		{
			base.OnPause();
			// The soft-input mode is saved on pause so OnRestart can put it back.
			softInputMode = Window.Attributes.SoftInputMode;
			Log.Verbose (TAG, "onPause");
		}

		protected override void OnStop ()
		{
			base.OnStop();
			Log.Verbose (TAG, "onStop");
            visible = false;

		}

        public void CloseBTConnections()
        {
            // With a vehicle connected, only the disconnect is requested and the Bluetooth
            // receiver stays registered. Without one, the receiver is removed at once, and Android
            // throws IllegalArgumentException if it is already unregistered.
            if (javaScriptInterface.IsVehicleConnected)
            {
                javaScriptInterface.disconnectCurrentId();
            } else 
            {
                this.UnregisterReceiver(bluetoothStatusChangeReceiver);
            }
        }

		protected override void OnRestart ()
		{
			base.OnRestart();
			// The saved soft-input mode is reapplied one second after restart, posted through a
			// Handler on the current thread's looper.
			new Handler ().PostDelayed (new Java.Lang.Runnable (() => {Window.SetSoftInputMode (softInputMode);}), 1000);
			Log.Verbose (TAG, "OnRestart");
		}

		// The scan result arrives later in OnActivityResult under REQUEST_BARCODE_SCAN.
		public void ScanBarCode (string method = "") {
			Intent intent = new Intent (this, typeof(ScannerActivity));
			StartActivityForResult (intent, REQUEST_BARCODE_SCAN);
		}

        public void GoingBack() {
            goingBack = true;
        }
        public bool IsGoingBack() {
            return goingBack;
        }
        public void ResetGoingBack() {
            goingBack = false;
        }

        public bool IsVisible() {
            return visible;
        }

		// Web view client for the page. It logs load events, answers HTTP authentication with the
		// bridge's UUID, cancels every SSL error, and routes some link schemes to other apps or
		// activities.
		public class AD_WebViewClient : WebViewClient {

			private DiagnosticsProActivity AD_Activity { get; set; }
			protected int AuthRequestCounter { get; private set; }

			public AD_WebViewClient(DiagnosticsProActivity activity) {
				AD_Activity = activity;
				AuthRequestCounter = 0;
			}

			public override void OnPageStarted(WebView view, string url, Android.Graphics.Bitmap favicon) {
				base.OnPageStarted(view, url, favicon);
				Log.Info(DiagnosticsProActivity.TAG,"Loading started");
			}

			public override void OnPageFinished(WebView view, string url) {
				base.OnPageFinished(view, url);
				Log.Info(DiagnosticsProActivity.TAG,"Loading finished");
			}

			/// <summary>
			/// Each challenge raises the counter. While the UUID is available it is sent as the
			/// user name with a fixed password and the counter keeps rising, so the sixth challenge
			/// in a row is cancelled and the count restarts at 0. A UUID reported as the text
			/// undefined, in any letter case, cancels at once and also resets the count.
			/// </summary>
			public override void OnReceivedHttpAuthRequest(WebView view, HttpAuthHandler handler, string host, string realm) {
				Log.Info(DiagnosticsProActivity.TAG, "authentication requested, host " + host + " realm " + realm);
				AuthRequestCounter += 1;
				if (AuthRequestCounter <= 5) {
					string uuid = AD_Activity.JScriptInterface.isUUIDAvailable();
					if (!uuid.Equals("undefined", StringComparison.InvariantCultureIgnoreCase)) {
						handler.Proceed(uuid, "CYMERIO");
						return;
					}
					handler.Cancel();
					AuthRequestCounter = 0;
				}
				else {
					// Past five answers the credentials are taken as refused: the load is cancelled.
					handler.Cancel();
					AuthRequestCounter = 0;
				}
			}

			public override void OnReceivedError(WebView view, ClientError errorCode,
				string description, string failingUrl) {
				base.OnReceivedError(view, errorCode, description, failingUrl);
				Log.Verbose(DiagnosticsProActivity.TAG, "error received " + errorCode + " desc " + description);
			}

			/// <summary>
			/// Every certificate problem ends the request; none is passed through.
			/// </summary>
			public override void OnReceivedSslError(WebView view, SslErrorHandler handler, Android.Net.Http.SslError error) {
				Log.Verbose(DiagnosticsProActivity.TAG, "ssl error received " + error + " error code " + error.PrimaryError + " The request will be cancelled");
				handler.Cancel();
			}

			/// <summary>
			/// Returning true means this client has handled the link and the WebView does not load
			/// it. Returning false lets the WebView load it itself, as happens for file and https
			/// URLs.
			/// </summary>
			public override bool ShouldOverrideUrlLoading (WebView view, string url) {
				System.Uri uri = new System.Uri (url);
				// Plain http links open in an outside app through a view intent; https links do
				// not match this prefix and stay inside the WebView.
				if (url != null && url.StartsWith ("http://")) {
					view.Context.StartActivity (new Intent (Intent.ActionView, Android.Net.Uri.Parse (url)));
					return true;
				} else if (url.StartsWith ("mailto:")) {
					// The whole mailto URL, including any subject or body, becomes the data of a
					// send-to intent shown through a chooser.
					MailTo.Parse (url);
					Intent i = new Intent (Intent.ActionSendto);
					i.SetData (Android.Net.Uri.Parse (url));
					AD_Activity.StartActivity (Intent.CreateChooser (i, "Send mail..."));
					return true;
				} else if (uri.Scheme == "adquote") {
					switch (uri.Host) {
						case "quotes":
							Intent i = new Intent (view.Context, typeof(QuoteActivity));
							i.PutExtra ("startView", "quotes");
							view.Context.StartActivity (i);
							break;
						case "quote":
							var queryStr = uri.Query;
							Intent i2 = new Intent (view.Context, typeof(QuoteActivity));
							i2.PutExtra ("startView", "newQuote");
							i2.PutExtra ("query", queryStr);
							view.Context.StartActivity (i2);
							break;
					}
					return true;
				}
				return false;
			}
		}
    }

}
