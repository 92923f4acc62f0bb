// Stand-in for Android.Webkit and Android.Net of Xamarin.Android. The WebView loads the app's
// asset pages and runs its client's callbacks; javascript: loads are recorded as the native side's
// calls into the page; the host navigates the page and calls the bridge by its [Export] names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidStandIn;

namespace Android.Webkit
{
    /// <summary>
    /// Imitates Android's WebView: pages load through the main looper's queue and raise the
    /// client's callbacks, and javascript: URLs are only recorded in Phone.Scripts. The host drives
    /// navigation, HTTP auth and the [Export]-named bridge methods through Navigate, RaiseHttpAuth
    /// and CallBridge.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class JavascriptInterfaceAttribute : Attribute { }

    public enum ClientError { Unknown = -1, FileNotFound = -14 }

    public class WebSettings : Java.Lang.Object
    {
        public enum RenderPriority { Normal = 0, High = 1 }
        public enum PluginState { On = 0, OnDemand = 1, Off = 2 }

        public bool DomStorageEnabled { get; set; }
        public bool DatabaseEnabled { get; set; }
        public string DatabasePath { get; set; }
        public bool JavaScriptEnabled { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public string UserAgentString { get; set; } = "Mozilla/5.0 (Linux; Android 4.4) AppleWebKit/537.36";
        public bool BuiltInZoomControls { get; set; }
        public bool SupportZoom { get; private set; } = true;
        public void SetSupportZoom(bool support) => SupportZoom = support;
        public void SetRenderPriority(RenderPriority priority) { }
        public void SetPluginState(PluginState state) { }
    }

    public class WebChromeClient : Java.Lang.Object { }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
        public virtual void OnReceivedHttpAuthRequest(WebView view, HttpAuthHandler handler, string host, string realm) => handler.Cancel();
        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
        public virtual void OnReceivedSslError(WebView view, SslErrorHandler handler, Android.Net.Http.SslError error) => handler.Cancel();
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
    }

    /// <summary>Answers an HTTP auth challenge; the answer is printed.</summary>
    public class HttpAuthHandler : Java.Lang.Object
    {
        public string Answer { get; private set; }
        public void Proceed(string username, string password) { Answer = "proceed " + username + " " + password; Phone.Print("auth", Answer); }
        public void Cancel() { Answer = "cancel"; Phone.Print("auth", Answer); }
    }

    public class SslErrorHandler : Java.Lang.Object
    {
        public void Cancel() => Phone.Print("ssl", "cancel");
    }

    public class WebView : Android.Views.View
    {
        WebViewClient client = new WebViewClient();
        readonly List<string> history = new List<string>();
        readonly Dictionary<string, Java.Lang.Object> bridges = new Dictionary<string, Java.Lang.Object>();

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public Color BackgroundColor { get; private set; }
        public string Url { get { lock (history) return history.LastOrDefault(); } }

        public static void SetWebContentsDebuggingEnabled(bool enabled) { }
        public void AddJavascriptInterface(Java.Lang.Object obj, string interfaceName) { lock (bridges) bridges[interfaceName] = obj; }
        /// <summary>
        /// The client is dropped, so no WebChromeClient callback ever runs, where Android keeps and
        /// calls it.
        /// </summary>
        public void SetWebChromeClient(WebChromeClient c) { }
        public void SetWebViewClient(WebViewClient c) => client = c;
        public void SetBackgroundColor(Color color) => BackgroundColor = color;
        public bool CanGoBack() { lock (history) return history.Count > 1; }
        public void ClearHistory() { lock (history) history.RemoveRange(0, Math.Max(0, history.Count - 1)); }

        public void GoBack()
        {
            string url;
            lock (history)
            {
                if (history.Count < 2) return;
                history.RemoveAt(history.Count - 1);
                url = history.Last();
            }
            Show(url);
        }

        public void LoadUrl(string url)
        {
            if (url.StartsWith("javascript:"))
            {
                // The script is never run, only stored and printed, where Android evaluates it in
                // the current page.
                lock (Phone.Scripts) Phone.Scripts.Add(url.Substring("javascript:".Length));
                Phone.Print("js", url.Substring("javascript:".Length));
                return;
            }
            lock (history) history.Add(url);
            Show(url);
        }

        /// <summary>Loads a page: an asset file of the app, or any other address as it is.</summary>
        void Show(string url)
        {
            const string assets = "file:///android_asset/";
            Looper.MainLooper.Queue.Post(() =>
            {
                client.OnPageStarted(this, url, null);
                // Only asset pages are checked; any other address counts as loaded without being
                // fetched, where Android requests it and reports failures through OnReceivedError.
                if (url.StartsWith(assets) && !File.Exists(Path.Combine(Phone.AppFolder, "Assets", url.Substring(assets.Length).Split('#', '?')[0])))
                {
                    Phone.Print("page", "not found " + url);
                    client.OnReceivedError(this, ClientError.FileNotFound, "net::ERR_FILE_NOT_FOUND", url);
                }
                else
                    Phone.Print("page", "loaded " + url);
                client.OnPageFinished(this, url);
            }, 0, null);
        }

        /// <summary>The page navigates to a link: the client may take it over, else it loads.</summary>
        public void Navigate(string url)
        {
            if (!client.ShouldOverrideUrlLoading(this, url))
                LoadUrl(url);
        }

        /// <summary>The server asks for credentials.</summary>
        public HttpAuthHandler RaiseHttpAuth(string host, string realm)
        {
            var handler = new HttpAuthHandler();
            client.OnReceivedHttpAuthRequest(this, handler, host, realm);
            return handler;
        }

        /// <summary>Calls a method of a bridge object by its exported name, as the page's script does.</summary>
        public object CallBridge(string interfaceName, string method, params string[] args)
        {
            Java.Lang.Object bridge;
            lock (bridges)
                if (!bridges.TryGetValue(interfaceName, out bridge))
                    throw new InvalidOperationException("no object " + interfaceName + " in the page");
            var target = bridge.GetType().GetMethods().FirstOrDefault(m =>
                m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == method && m.GetParameters().Length == args.Length)
                ?? throw new MissingMethodException(interfaceName + "." + method + " with " + args.Length + " arguments");
            var values = target.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType)).ToArray();
            try
            {
                return target.Invoke(bridge, values);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly System.Uri uri;
        Uri(System.Uri uri) { this.uri = uri; }
        /// <summary>
        /// System.Uri throws for a relative or malformed string, where Android's Uri.Parse accepts
        /// any string.
        /// </summary>
        public static Uri Parse(string uriString) => new Uri(new System.Uri(uriString));
        public string Scheme => uri.Scheme;
        public string Host => uri.Host;
        public override string ToString() => uri.OriginalString;
    }

    public class MailTo : Java.Lang.Object
    {
        MailTo(string to) { To = to; }
        public string To { get; }
        public static MailTo Parse(string url) =>
            url.StartsWith("mailto:") ? new MailTo(url.Substring(7).Split('?')[0]) : throw new Android.Net.ParseException("Not a mailto scheme");
    }

    public class ParseException : Java.Lang.RuntimeException
    {
        public ParseException(string message) : base(message) { }
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected { get; internal set; }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Phone.NetworkConnected ? new NetworkInfo { IsConnected = true } : null;
    }
}

namespace Android.Net.Http
{
    public class SslError : Java.Lang.Object
    {
        public int PrimaryError { get; set; }
    }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Every level returns 0, where Android's Log returns the number of bytes written.
        /// </summary>
        static int Write(string level, string tag, string msg) { Phone.Out?.Invoke(level + "/" + tag + ": " + msg); return 0; }
        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
    }
}

namespace Android.Support.V4.Content
{
    /// <summary>Broadcasts inside the app, delivered on the UI thread.</summary>
    public class LocalBroadcastManager : Java.Lang.Object
    {
        static readonly LocalBroadcastManager instance = new LocalBroadcastManager();
        readonly List<Tuple<BroadcastReceiver, IntentFilter>> receivers = new List<Tuple<BroadcastReceiver, IntentFilter>>();

        public static LocalBroadcastManager GetInstance(Context context) => instance;
        internal static void Reset() { lock (instance.receivers) instance.receivers.Clear(); }

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) { lock (receivers) receivers.Add(Tuple.Create(receiver, filter)); }
        public void UnregisterReceiver(BroadcastReceiver receiver) { lock (receivers) receivers.RemoveAll(r => r.Item1 == receiver); }

        public bool SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> matching;
            lock (receivers) matching = receivers.Where(r => r.Item2.Matches(intent.Action)).Select(r => r.Item1).ToList();
            foreach (var r in matching)
                Looper.MainLooper.Queue.Post(() => r.OnReceive(Android.App.Application.Context, intent), 0, null);
            return matching.Count > 0;
        }
    }
}

namespace Android.Preferences
{
    /// <summary>Preference screens; the app imports the namespace and uses none of it.</summary>
    internal static class PreferenceScreens { }
}
