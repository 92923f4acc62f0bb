// Stand-in for the Android device: loads the app onto the Mono.Android stand-in, gives the phone
// its hardware from the settings, launches activities and does what a user does on the screen.
// The console program and the tests both drive the app through this class.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidStandIn;
using VehicleConnectivity.Beltevo;

namespace AndroidHost
{
    public class Host
    {
        public static readonly Assembly App = typeof(Com.Cymerio.Diagnostics.PinAuthActivity).Assembly;

        public PhoneSettings Settings { get; }

        Host(PhoneSettings settings) { Settings = settings; }

        /// <summary>Gives the phone its hardware and starts the app's UI thread.</summary>
        public static Host Boot(PhoneSettings settings)
        {
            Phone.Start(App, AppContext.BaseDirectory, settings.DataFolder);
            Android.Runtime.JNIEnv.RegisterJavaClasses(typeof(ZBar.ImageScanner).Assembly);
            Phone.NetworkConnected = settings.Network;
            Phone.CameraImage = settings.Camera == null ? null : ReadPgm(settings.Camera);
            if (settings.Bluetooth != null)
            {
                var adapter = BluetoothAdapter.Install(settings.Bluetooth.Name, settings.Bluetooth.Address, settings.Bluetooth.Enabled);
                foreach (var d in settings.Bluetooth.Devices)
                    adapter.AddDevice(d.Name, d.Address, d.Bonded, d.Discoverable, RemoteEnd(d.Remote));
            }
            return new Host(settings);
        }

        /// <summary>The device at the far end of a Bluetooth link: its stream is both what the phone reads and writes.</summary>
        static Func<Stream[]> RemoteEnd(string kind)
        {
            switch (kind)
            {
                case "elm327":
                    return () => { var vehicle = new DemoStream(); vehicle.LoadDefaults(); return new Stream[] { vehicle, vehicle }; };
                case "ae":
                    return () => { var tool = new AeScanTool(); return new Stream[] { tool, tool }; };
                default:
                    return null;
            }
        }

        /// <summary>Reads a binary PGM (P5) file as a grey image: width, height and one byte a pixel.</summary>
        public static Tuple<int, int, byte[]> ReadPgm(string path)
        {
            var data = File.ReadAllBytes(path);
            int pos = 0;
            string Token()
            {
                while (true)
                {
                    while (char.IsWhiteSpace((char)data[pos])) pos++;
                    if (data[pos] != '#') break;
                    while (data[pos] != '\n') pos++;
                }
                int start = pos;
                while (!char.IsWhiteSpace((char)data[pos])) pos++;
                return Encoding.ASCII.GetString(data, start, pos - start);
            }
            if (Token() != "P5") throw new InvalidDataException(path + " is not a binary PGM file");
            int width = int.Parse(Token()), height = int.Parse(Token());
            if (int.Parse(Token()) > 255) throw new InvalidDataException(path + ": only 8-bit grey PGM files are read");
            pos++;
            return Tuple.Create(width, height, data.Skip(pos).Take(width * height).ToArray());
        }

        /// <summary>Starts the launcher activity, the one of a name, or the one an addiag:/adquote: URI opens.</summary>
        public void Launch(string target = null)
        {
            Intent intent;
            if (target != null && target.Contains(":"))
                intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(target));
            else
            {
                var type = App.GetTypes().First(t => typeof(Activity).IsAssignableFrom(t) &&
                    (target == null ? t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true : t.Name == target));
                intent = new Intent(Application.Context, type);
            }
            Application.Context.StartActivity(intent);
            Settle();
        }

        public Activity Current => Phone.Current;

        /// <summary>Lets the UI thread run what was posted, then waits a little for the app's own threads.</summary>
        public void Settle(int millis = 200)
        {
            Phone.Settle();
            Thread.Sleep(millis);
            Phone.Settle();
        }

        public static bool WaitFor(Func<bool> condition, int timeoutMillis = 20000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMillis) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        public View View(string idName)
        {
            View found = null;
            Phone.OnUiThread(() =>
            {
                var id = (int)App.GetType("Com.Cymerio.Diagnostics.Resource+Id").GetField(idName).GetRawConstantValue();
                found = Current.FindViewById(id) ?? throw new ArgumentException("no view #" + idName + " on " + Current.GetType().Name);
            });
            return found;
        }

        public void Tap(string idName) { var v = View(idName); Phone.OnUiThread(v.PerformClick); Settle(); }

        public void Type(string idName, string text)
        {
            var v = (TextView)View(idName);
            Phone.OnUiThread(() => { v.Focus(); v.Text = text; });
            Settle();
        }

        public void Enter(string idName) { var v = View(idName); Phone.OnUiThread(() => { v.Focus(); v.PerformKey(Keycode.Enter); }); Settle(); }

        public AlertDialog Dialog { get { lock (Phone.Dialogs) return Phone.Dialogs.LastOrDefault(); } }

        public void Press(string button)
        {
            (Dialog ?? throw new InvalidOperationException("no dialog is showing")).Press(button);
            Settle();
        }

        public void Back() { var a = Current; Phone.OnUiThread(a.OnBackPressed); Settle(); }

        public WebView WebView => (WebView)View("webview");

        public void Navigate(string url) { var w = WebView; Phone.OnUiThread(() => w.Navigate(url)); Settle(); }

        /// <summary>The page calls the NativeInterface bridge; as on a phone, the call runs on a thread of its own.</summary>
        public object Call(string method, params string[] args)
        {
            var w = WebView;
            object result = null;
            Exception error = null;
            var bridge = new Thread(() => { try { result = w.CallBridge("NativeInterface", method, args); } catch (Exception e) { error = e; } }) { Name = "JavaBridge" };
            bridge.Start();
            bridge.Join();
            if (error != null) throw new TargetInvocationException(error);
            return result;
        }

        public HttpAuthHandler Auth(string host, string realm)
        {
            HttpAuthHandler handler = null;
            var w = WebView;
            Phone.OnUiThread(() => handler = w.RaiseHttpAuth(host, realm));
            return handler;
        }

        /// <summary>The phone's network comes and goes; it broadcasts the change as Android does.</summary>
        public void Network(bool connected)
        {
            Phone.NetworkConnected = connected;
            Phone.SendBroadcast(new Intent("android.net.conn.CONNECTIVITY_CHANGE").PutExtra("noConnectivity", !connected));
            Settle();
        }

        public void Bluetooth(bool enabled) { BluetoothAdapter.DefaultAdapter.SetEnabled(enabled); Settle(); }

        public List<string> Scripts { get { lock (Phone.Scripts) return Phone.Scripts.ToList(); } }
        public List<Intent> OutsideIntents { get { lock (Phone.OutsideIntents) return Phone.OutsideIntents.ToList(); } }

        /// <summary>The visible views of the current activity.</summary>
        public string Screen()
        {
            var text = new StringBuilder();
            Phone.OnUiThread(() =>
            {
                var activity = Current;
                if (activity == null) { text.Append("(no activity)"); return; }
                text.Append(activity.GetType().Name);
                foreach (var v in Phone.VisibleViews(activity))
                    text.Append("\n  ").Append(v.Describe());
            });
            return text.ToString();
        }
    }
}
