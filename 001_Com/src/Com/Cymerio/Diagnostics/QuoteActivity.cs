using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;

namespace Com.Cymerio.Diagnostics {

	[Activity(
		Label = "QuoteActivity",
		Theme = "@android:style/Theme.NoTitleBar",
		ScreenOrientation = ScreenOrientation.Landscape,
		HardwareAccelerated = true,
		LaunchMode = LaunchMode.SingleTop
	)]
	[IntentFilter(new[] { "android.intent.action.VIEW" },
		DataScheme = "adquote",
		DataHost = "quotes",
		Categories = new[] { "android.intent.category.DEFAULT" })]
	public class QuoteActivity : Activity {

		static readonly string JS_INTERFACE_NAME = "NativeInterface";
		public static readonly string TAG = "CYMERIO";

		WebView webView;
		WebSettings webSettings;
		internal string QueuedPage = "";

		JavaScriptInterface javaScriptInterface;
		public JavaScriptInterface JScriptInterface {
			get { return javaScriptInterface; }
		}


		protected override void OnCreate(Bundle bundle) {
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.quote_activity);

			webView = FindViewById<WebView>(Resource.Id.webview);
			webSettings = webView.Settings;
			webSettings.JavaScriptEnabled = true;
			webSettings.AllowUniversalAccessFromFileURLs = true;
			webSettings.AllowFileAccessFromFileURLs = true;
			webSettings.SetRenderPriority(WebSettings.RenderPriority.High);
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Jellybean) {
				webSettings.AllowUniversalAccessFromFileURLs = true;
			}

			if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat) {
				WebView.SetWebContentsDebuggingEnabled(true);
			}

			// Routes JavaScript calls to native C# methods
			javaScriptInterface = new JavaScriptInterface(this, webView);
			webView.AddJavascriptInterface(javaScriptInterface, JS_INTERFACE_NAME);
			webView.SetWebViewClient(new AD_Quote_WebViewClient(this));
			// When the extras are missing, the activity defaults to the new-quote view with an
			// empty query.
			var startView = Intent.GetStringExtra("startView") ?? "newQuote";
			var query = Intent.GetStringExtra("query") ?? "";
			// A startView of newQuote maps to #/quote/new, and any other value maps to #/quotes,
			// with the query appended unchanged. With no extras, the URL therefore ends in
			// #/quote/new.
			var url = $"file:///android_asset/quote/index.html#/{(startView == "newQuote" ? "quote/new" : "quotes")}{query}";
			// KitKat prevents ajax and script calls in javascript:() urls, so it must be called after load
			if (Build.VERSION.SdkInt < BuildVersionCodes.Kitkat) {
				QueuedPage = url;
				webView.LoadUrl("file:///android_asset/quote/index.html#/quotes");				
			} else {
				webView.LoadUrl(url);
			}	
		}

		public override void OnBackPressed() {

			if (webView.CanGoBack()) {
				webView.GoBack();
			} else {
				base.OnBackPressed();
			}
		}
	}
}
