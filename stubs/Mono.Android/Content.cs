// Stand-in for Android.Content, Android.Content.PM and Android.Content.Res of Xamarin.Android:
// contexts, intents, broadcasts, bound services and shared preferences persisted as files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AndroidStandIn;
using Newtonsoft.Json;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum Bind { AutoCreate = 1 }

    public class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string ConnectivityService = "connectivity";

        public void StartActivity(Intent intent) => Phone.StartActivity(this as Android.App.Activity, intent, -1);
        public string PackageName => Phone.PackageName;
        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();

        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Phone.Receivers) Phone.Receivers.Add(Tuple.Create(this, receiver, filter));
            // Always returns null in this stub, so a sticky broadcast is never handed back;
            // Android returns the latest sticky intent that matches the filter, if there is one.
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Phone.Receivers)
                if (Phone.Receivers.RemoveAll(r => r.Item2 == receiver) == 0)
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        /// <summary>
        /// The flags are ignored in this stub; on Android a service that is not running is created
        /// only when AutoCreate is passed.
        /// </summary>
        public bool BindService(Intent service, IServiceConnection conn, Bind flags) => Phone.BindService(this, service, conn);
        public void UnbindService(IServiceConnection conn) => Phone.UnbindService(conn);

        public Java.Lang.Object GetSystemService(string name) => name switch
        {
            InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
            ConnectivityService => new Android.Net.ConnectivityManager(),
            _ => null,
        };
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";

        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = type; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; private set; }
        internal Type Component { get; }

        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, bool value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, int value) { extras[name] = value; return this; }
        internal Intent PutExtra(string name, Java.Lang.Object value) { extras[name] = value; return this; }
        public string GetStringExtra(string name) => extras.TryGetValue(name, out var v) ? v as string : null;
        public bool GetBooleanExtra(string name, bool defaultValue) => extras.TryGetValue(name, out var v) && v is bool b ? b : defaultValue;
        public int GetIntExtra(string name, int defaultValue) => extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue;
        public Java.Lang.Object GetParcelableExtra(string name) => extras.TryGetValue(name, out var v) ? v as Java.Lang.Object : null;

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser).PutExtra("android.intent.extra.INTENT", target).PutExtra("android.intent.extra.TITLE", title);

        internal string Describe()
        {
            var parts = new List<string>();
            if (Component != null) parts.Add(Component.Name);
            if (Action != null) parts.Add(Action);
            if (Data != null) parts.Add(Data.ToString());
            parts.AddRange(extras.Select(e => e.Key + "=" + (e.Value is Intent i ? "{" + i.Describe() + "}" : e.Value)));
            return string.Join(" ", parts);
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { actions.Add(action); }
        public IntentFilter(IntentFilter o) { actions.AddRange(o.actions); }
        public void AddAction(string action) => actions.Add(action);
        internal bool Matches(string action) => actions.Contains(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute { }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public string PackageName { get; }
        public string ClassName { get; }
    }

    public interface IServiceConnection : Android.Runtime.IJavaObject
    {
        void OnServiceConnected(ComponentName name, Android.OS.IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        IDictionary<string, object> All { get; }
    }

    /// <summary>One preferences file a name, kept in the data folder as JSON; one shared instance a name.</summary>
    internal class SharedPreferences : ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly string path;
        readonly Dictionary<string, object> values;

        SharedPreferences(string path)
        {
            this.path = path;
            values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) : new Dictionary<string, object>();
        }

        internal static SharedPreferences Open(string name)
        {
            lock (open)
            {
                var path = Path.Combine(Phone.DataFolder, "shared_prefs", name + ".json");
                if (!open.TryGetValue(path, out var prefs))
                    open[path] = prefs = new SharedPreferences(path);
                return prefs;
            }
        }

        internal static void Close() { lock (open) open.Clear(); }

        public ISharedPreferencesEditor Edit() => new Editor(this);
        /// <summary>
        /// A value of another type under the key throws InvalidCastException in this stub, where
        /// Android throws ClassCastException.
        /// </summary>
        public string GetString(string key, string defValue) { lock (values) return values.TryGetValue(key, out var v) ? (string)v : defValue; }
        public bool GetBoolean(string key, bool defValue) { lock (values) return values.TryGetValue(key, out var v) ? (bool)v : defValue; }
        public IDictionary<string, object> All { get { lock (values) return new Dictionary<string, object>(values); } }

        class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly List<Action<Dictionary<string, object>>> changes = new List<Action<Dictionary<string, object>>>();
            public Editor(SharedPreferences prefs) { this.prefs = prefs; }
            public ISharedPreferencesEditor PutString(string key, string value) { changes.Add(v => v[key] = value); return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) { changes.Add(v => v[key] = value); return this; }
            public ISharedPreferencesEditor Remove(string key) { changes.Add(v => v.Remove(key)); return this; }

            public bool Commit()
            {
                lock (prefs.values)
                {
                    changes.ForEach(c => c(prefs.values));
                    Directory.CreateDirectory(Path.GetDirectoryName(prefs.path));
                    File.WriteAllText(prefs.path, JsonConvert.SerializeObject(prefs.values));
                }
                // Always true in this stub, because a failed write throws from File.WriteAllText
                // instead; Android's commit returns false when it cannot write.
                return true;
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, SensorLandscape = 6 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2 }

    [Flags]
    public enum ApplicationInfoFlags { Debuggable = 2 }

    [Flags]
    public enum PackageInfoFlags { None = 0 }

    public class ApplicationInfo : Java.Lang.Object
    {
        public ApplicationInfoFlags Flags { get; set; }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string VersionName { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// Only the app's own package is known in this stub, and any other name throws
        /// NameNotFoundException; Android returns info for any installed package.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            packageName == Phone.PackageName ? new PackageInfo { VersionName = Phone.VersionName } : throw new NameNotFoundException(packageName);

        public class NameNotFoundException : Java.Lang.Throwable
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// Empty in this stub: none of Android's configuration fields exist.
    /// </summary>
    public class Configuration : Java.Lang.Object { }
}
