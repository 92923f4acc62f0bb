// Stand-in for the phone behind Xamarin.Android's API: the app's files, its UI thread, the
// activity stack, broadcasts, services, and what the host reads back (dialogs, outside intents,
// the native side's javascript: calls). The host program fills it in and drives it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidStandIn
{
    public static class Phone
    {
        public static Assembly App { get; private set; }
        /// <summary>The folder that holds the app's Assets/, Resources/ and Properties/AndroidManifest.xml.</summary>
        public static string AppFolder { get; private set; }
        public static string DataFolder { get; private set; }
        public static string PackageName { get; private set; }
        public static string VersionName { get; private set; }
        public static bool NetworkConnected { get; set; } = true;
        /// <summary>Grey image (width, height, Y800 bytes) the camera sees, or null: no camera.</summary>
        public static Tuple<int, int, byte[]> CameraImage { get; set; }
        /// <summary>Where every event is printed.</summary>
        public static Action<string> Out { get; set; } = Console.WriteLine;

        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly List<AlertDialog> Dialogs = new List<AlertDialog>();
        public static readonly List<Intent> OutsideIntents = new List<Intent>();
        public static readonly List<string> Scripts = new List<string>();

        internal static readonly List<Tuple<Context, BroadcastReceiver, IntentFilter>> Receivers = new List<Tuple<Context, BroadcastReceiver, IntentFilter>>();
        internal static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service>();
        internal static readonly Dictionary<IServiceConnection, Tuple<Service, Intent>> Bindings = new Dictionary<IServiceConnection, Tuple<Service, Intent>>();

        /// <summary>Switches the phone on with the app installed: nothing runs yet and nothing is remembered but the data folder.</summary>
        public static void Start(Assembly app, string appFolder, string dataFolder)
        {
            App = app;
            AppFolder = appFolder;
            DataFolder = dataFolder;
            Directory.CreateDirectory(dataFolder);
            var manifest = XDocument.Load(Path.Combine(appFolder, "Properties", "AndroidManifest.xml")).Root;
            PackageName = (string)manifest.Attribute("package");
            VersionName = (string)manifest.Attribute(Android.Views.LayoutInflater.AndroidNs + "versionName");
            if (Looper.MainLooper == null)
                Looper.PrepareMainLooper();
            OnUiThread(() =>
            {
                lock (Activities) Activities.Clear();
                lock (Dialogs) Dialogs.Clear();
                lock (OutsideIntents) OutsideIntents.Clear();
                lock (Scripts) Scripts.Clear();
                lock (Receivers) Receivers.Clear();
                lock (Services) { Services.Clear(); Bindings.Clear(); }
                SharedPreferences.Close();
                Android.Support.V4.Content.LocalBroadcastManager.Reset();
                Android.Bluetooth.BluetoothAdapter.DefaultAdapter = null;
                CameraImage = null;
            });
            Application.Context = new Application();
        }

        public static void Print(string kind, string text) => Out?.Invoke("[" + kind + "] " + text);

        /// <summary>The views of an activity's screen that show and have an id.</summary>
        public static IEnumerable<Android.Views.View> VisibleViews(Activity activity) =>
            activity.ContentView?.All().Where(v => v.Shown && v.IdName != null) ?? Enumerable.Empty<Android.Views.View>();

        public static Activity Current { get { lock (Activities) return Activities.LastOrDefault(); } }

        /// <summary>Runs an action on the UI thread and waits for it.</summary>
        public static void OnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread) { action(); return; }
            System.Exception error = null;
            using var done = new ManualResetEventSlim();
            Looper.MainLooper.Queue.Post(() => { try { action(); } catch (System.Exception e) { error = e; } finally { done.Set(); } }, 0, null);
            done.Wait();
            if (error != null)
                throw new TargetInvocationException(error);
        }

        /// <summary>Waits until the UI thread has run everything posted so far.</summary>
        public static void Settle() => OnUiThread(() => { });

        /// <summary>Sends a broadcast as the phone does: each matching receiver runs on the UI thread.</summary>
        public static void SendBroadcast(Intent intent)
        {
            List<Tuple<Context, BroadcastReceiver, IntentFilter>> matching;
            lock (Receivers)
                matching = Receivers.Where(r => r.Item3.Matches(intent.Action)).ToList();
            foreach (var r in matching)
                Looper.MainLooper.Queue.Post(() => r.Item2.OnReceive(r.Item1, intent), 0, null);
        }

        /// <summary>The activity types of the app, with their attributes.</summary>
        internal static IEnumerable<Type> ActivityTypes => App.GetTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract);

        /// <summary>Resolves an intent to one of the app's activities: its class, or an [IntentFilter] for its action and data.</summary>
        internal static Type Resolve(Intent intent)
        {
            if (intent.Component != null)
                return intent.Component;
            // An implicit intent without data never resolves to an app activity here, whereas
            // Android also matches filters that name only an action.
            if (intent.Data == null)
                return null;
            return ActivityTypes.FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f =>
                f.Actions.Contains(intent.Action) && f.DataScheme == intent.Data.Scheme
                && (string.IsNullOrEmpty(f.DataHost) || f.DataHost == intent.Data.Host)));
        }

        /// <summary>Starts an activity of the app, or records an intent for another app.</summary>
        internal static void StartActivity(Activity caller, Intent intent, int requestCode)
        {
            var type = Resolve(intent);
            if (type == null)
            {
                // An unresolved intent is taken as handled by another app; on a device, an intent
                // that no app handles gives ActivityNotFoundException.
                lock (OutsideIntents) OutsideIntents.Add(intent);
                Print("intent", intent.Describe());
                if (caller != null && requestCode >= 0 && intent.Action == Android.Bluetooth.BluetoothAdapter.ActionRequestEnable)
                    Looper.MainLooper.Queue.Post(() => Android.Bluetooth.BluetoothAdapter.AnswerEnableRequest(caller, requestCode), 0, null);
                return;
            }
            Looper.MainLooper.Queue.Post(() => Launch(type, intent, caller, requestCode), 0, null);
        }

        static void Launch(Type type, Intent intent, Activity caller, int requestCode)
        {
            var launchMode = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode;
            var existing = Current;
            // A singleTop activity already on top just ignores the intent here; Android hands the
            // intent to that activity through OnNewIntent.
            if (existing != null && existing.GetType() == type && launchMode == Android.Content.PM.LaunchMode.SingleTop)
                return;
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            existing?.Pause();
            lock (Activities) Activities.Add(activity);
            Print("activity", "started " + type.Name + (intent?.Data != null ? " " + intent.Data : ""));
            activity.Create();
            activity.Start();
            activity.Resume();
            existing?.Stop();
        }

        internal static void Finish(Activity activity)
        {
            Looper.MainLooper.Queue.Post(() =>
            {
                lock (Activities)
                    if (!Activities.Contains(activity))
                        return;
                bool top = activity == Current;
                if (top) activity.Pause();
                // The finished activity is stopped and destroyed before the one below restarts,
                // whereas Android stops and destroys it only after the one below has resumed.
                activity.Stop();
                activity.Destroy();
                lock (Activities) Activities.Remove(activity);
                Print("activity", "finished " + activity.GetType().Name +
                    (activity.ResultCode.HasValue ? " result " + activity.ResultCode + " " + activity.ResultData?.Describe() : ""));
                var back = Current;
                if (top && back != null)
                {
                    // The result arrives before Restart here; Android delivers OnActivityResult
                    // after onRestart and onStart, just before onResume.
                    if (activity.Caller == back && activity.RequestCode >= 0)
                        back.ActivityResult(activity.RequestCode, activity.ResultCode ?? Result.Canceled, activity.ResultData);
                    back.Restart();
                    back.Start();
                    back.Resume();
                }
                if (back == null)
                    Print("activity", "app closed");
            }, 0, null);
        }

        /// <summary>Binds a service of the app, creating it on first use.</summary>
        internal static bool BindService(Context context, Intent intent, IServiceConnection connection)
        {
            Looper.MainLooper.Queue.Post(() =>
            {
                Service service;
                lock (Services)
                {
                    if (!Services.TryGetValue(intent.Component, out service))
                    {
                        service = (Service)Activator.CreateInstance(intent.Component);
                        Services[intent.Component] = service;
                        service.OnCreate();
                    }
                    Bindings[connection] = Tuple.Create(service, intent);
                }
                // OnBind runs for each binding here, whereas Android calls it once per distinct
                // intent and gives later clients the cached binder.
                var binder = service.OnBind(intent);
                connection.OnServiceConnected(new ComponentName(PackageName, intent.Component.Name), binder);
            }, 0, null);
            return true;
        }

        internal static void UnbindService(IServiceConnection connection)
        {
            Tuple<Service, Intent> binding;
            lock (Services)
            {
                if (!Bindings.Remove(connection, out binding))
                    throw new Java.Lang.IllegalArgumentException("Service not registered");
                if (Bindings.Values.Any(b => b.Item1 == binding.Item1))
                    return;
                Services.Remove(binding.Item1.GetType());
            }
            binding.Item1.OnUnbind(binding.Item2);
            binding.Item1.OnDestroy();
        }
    }
}
