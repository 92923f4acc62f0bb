// Stand-in for Android.OS of Xamarin.Android: loopers with real message queues, handlers,
// messages, bundles, build information and the binder types.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    /// <summary>A queue of actions, each due at a time, run in order on one thread.</summary>
    internal class MessageQueue
    {
        readonly List<Tuple<long, long, Action, object>> items = new List<Tuple<long, long, Action, object>>();
        long sequence;
        bool quit;

        public void Post(Action action, long delayMillis, object token)
        {
            lock (items)
            {
                items.Add(Tuple.Create(System.Environment.TickCount64 + Math.Max(0, delayMillis), sequence++, action, token));
                items.Sort((a, b) => a.Item1 != b.Item1 ? a.Item1.CompareTo(b.Item1) : a.Item2.CompareTo(b.Item2));
                Monitor.PulseAll(items);
            }
        }

        public void Remove(Func<Action, object, bool> match)
        {
            lock (items) items.RemoveAll(i => match(i.Item3, i.Item4));
        }

        public void Quit()
        {
            lock (items) { quit = true; items.Clear(); Monitor.PulseAll(items); }
        }

        public void Loop()
        {
            while (true)
            {
                Action next;
                lock (items)
                {
                    while (true)
                    {
                        if (quit) return;
                        long now = System.Environment.TickCount64;
                        if (items.Count > 0 && items[0].Item1 <= now) break;
                        Monitor.Wait(items, items.Count > 0 ? (int)Math.Min(items[0].Item1 - now, int.MaxValue) : Timeout.Infinite);
                    }
                    next = items[0].Item3;
                    items.RemoveAt(0);
                }
                // An exception from a posted action is only logged and the loop goes on, whereas
                // on Android an uncaught exception ends the looper's thread and the app.
                try { next(); }
                catch (System.Exception e) { Android.Util.Log.Error("Looper", "uncaught on " + Thread.CurrentThread.Name + ": " + e); }
            }
        }
    }

    public class Looper : Java.Lang.Object
    {
        [ThreadStatic] static Looper current;
        internal readonly MessageQueue Queue = new MessageQueue();
        internal Thread Thread { get; private set; }

        public static Looper MainLooper { get; private set; }
        public static Looper MyLooper() => current;
        internal bool IsCurrentThread => Thread == System.Threading.Thread.CurrentThread;

        /// <summary>Starts a thread that loops on a new looper.</summary>
        internal static Looper StartThread(string name)
        {
            var looper = new Looper();
            looper.Thread = new Thread(() => { current = looper; looper.Queue.Loop(); }) { Name = name, IsBackground = true };
            looper.Thread.Start();
            return looper;
        }

        internal static void PrepareMainLooper() => MainLooper = StartThread("main");

        public void Quit() => Queue.Quit();
    }

    public class HandlerThread : Java.Lang.Thread
    {
        readonly string name;
        public HandlerThread(string name) { this.name = name; }
        public override void Start() { Looper = Looper.StartThread(name); }
        public Looper Looper { get; private set; }
    }

    public class Message : Java.Lang.Object
    {
        internal Handler Target;
        public int What { get; set; }
        public Java.Lang.Object Obj { get; set; }
        public Bundle Data { get; set; } = new Bundle();
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper looper;
        /// <summary>
        /// Without a looper on the calling thread this falls back to the main looper, whereas
        /// Android's parameterless Handler constructor throws on such a thread.
        /// </summary>
        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper) { }
        public Handler(Looper looper) { this.looper = looper; }

        public bool Post(Action action) { looper.Queue.Post(action, 0, action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { looper.Queue.Post(action, delayMillis, action); return true; }
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) { looper.Queue.Post(r.Run, delayMillis, r); return true; }
        public void RemoveCallbacks(Action action) => looper.Queue.Remove((a, token) => Equals(token, action));

        public Message ObtainMessage() => new Message { Target = this };

        public bool SendMessage(Message msg)
        {
            looper.Queue.Post(() => HandleMessage(msg), 0, msg);
            return true;
        }

        public virtual void HandleMessage(Message msg) { }
    }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => values.TryGetValue(key, out var v) ? v : null;
    }

    public enum BuildVersionCodes { Jellybean = 16, Kitkat = 19 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Fixed at KitKat, API level 19, so Sdk is "19"; on a device both report the running
            /// platform's level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Kitkat;
            public static string Sdk => ((int)SdkInt).ToString();
        }
    }

    public interface IBinder : Android.Runtime.IJavaObject { }

    public class Binder : Java.Lang.Object, IBinder { }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var path = System.IO.Path.Combine(AndroidStandIn.Phone.DataFolder, "sdcard");
                System.IO.Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }
    }
}
