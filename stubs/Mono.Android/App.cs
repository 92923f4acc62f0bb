// Stand-in for Android.App of Xamarin.Android: activities run by the phone's UI thread, the
// application context, alert dialogs that the host can show and press, services and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidStandIn;

namespace Android.App
{
    public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }

    public class AssetManager : Java.Lang.Object
    {
        /// <summary>
        /// Android reads assets from the installed package; this stub opens the file from an Assets
        /// folder under Phone.AppFolder on disk.
        /// </summary>
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Phone.AppFolder, "Assets", fileName));
    }

    public class Activity : Context
    {
        View content;
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result? ResultCode;
        internal Intent ResultData;

        public Intent Intent { get; set; }
        public AssetManager Assets { get; } = new AssetManager();
        public Window Window { get; } = new Window();
        public IWindowManager WindowManager { get; } = new WindowManagerImpl();
        public Content.PM.ApplicationInfo ApplicationInfo { get; } = new Content.PM.ApplicationInfo();
        public Looper MainLooper => Looper.MainLooper;
        internal View ContentView => content;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnRestart() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnConfigurationChanged(Content.Res.Configuration newConfig) { }

        // The phone runs the lifecycle through these.
        internal void Create() => OnCreate(null);
        internal void Start() => OnStart();
        internal void Resume() => OnResume();
        internal void Pause() => OnPause();
        internal void Stop() => OnStop();
        internal void Restart() => OnRestart();
        internal void Destroy() => OnDestroy();
        internal void ActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public void SetContentView(int layoutResID) { content = LayoutInflater.Inflate(this, layoutResID); }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        public View FindViewById(int id) => content?.Find(id);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public void StartActivityForResult(Intent intent, int requestCode) => Phone.StartActivity(this, intent, requestCode);

        public void SetResult(Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
        public virtual void Finish() => Phone.Finish(this);

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread) action();
            else Looper.MainLooper.Queue.Post(action, 0, null);
        }

        public void RunOnUiThread(Java.Lang.IRunnable action) => RunOnUiThread(action.Run);

        public ISharedPreferences GetPreferences(FileCreationMode mode) => GetSharedPreferences(GetType().Name, mode);
    }

    public class AlertDialog : Java.Lang.Object
    {
        readonly Context context;
        internal AlertDialog(Context context) { this.context = context; }
        public string Title { get; private set; }
        public string Message { get; private set; }
        internal readonly List<Tuple<int, string, EventHandler<DialogClickEventArgs>>> Buttons = new List<Tuple<int, string, EventHandler<DialogClickEventArgs>>>();

        public void SetMessage(string message) => Message = message;
        public void SetTitle(string title) => Title = title;
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => Buttons.Add(Tuple.Create(-1, text, handler));
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => Buttons.Add(Tuple.Create(-2, text, handler));

        /// <summary>
        /// Nothing is drawn, unlike Android: the dialog is only added to Phone.Dialogs, where the
        /// host's Dialog property takes the newest one, and passed to Phone.Print with its buttons
        /// in brackets.
        /// </summary>
        public void Show()
        {
            lock (Phone.Dialogs) Phone.Dialogs.Add(this);
            Phone.Print("dialog", (Title != null ? Title + ": " : "") + Message + " [" + string.Join("] [", Buttons.Select(b => b.Item2)) + "]");
        }

        /// <summary>Presses a button as the user would: the dialog closes and the button's handler runs on the UI thread.</summary>
        public void Press(string text)
        {
            var button = Buttons.First(b => b.Item2.Equals(text, StringComparison.OrdinalIgnoreCase));
            lock (Phone.Dialogs) Phone.Dialogs.Remove(this);
            Phone.OnUiThread(() => button.Item3?.Invoke(this, new DialogClickEventArgs(button.Item1)));
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            public Builder(Context context) { this.context = context; }
            /// <summary>
            /// Android's builder carries a title, message and buttons into the dialog it creates;
            /// this one holds only the context, so the dialog starts empty and the app must set
            /// them on the dialog itself.
            /// </summary>
            public AlertDialog Create() => new AlertDialog(context);
        }
    }

    public enum StartCommandResult { NotSticky = 2, Sticky = 1 }

    [Flags]
    public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    public abstract class Service : Context
    {
        public abstract IBinder OnBind(Intent intent);
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual void OnCreate() { }
        public virtual void OnDestroy() { }
        public virtual bool OnUnbind(Intent intent) => false;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public bool HardwareAccelerated { get; set; }
        public Content.PM.LaunchMode LaunchMode { get; set; }
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string[] Categories { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute { }
}
