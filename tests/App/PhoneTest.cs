using System;
using System.IO;
using System.Linq;
using AndroidHost;
using Xunit;

// One phone per process: the tests take turns with it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.App
{
    /// <summary>Boots a fresh phone from the host's settings, with a data folder of its own.</summary>
    public abstract class PhoneTest : IDisposable
    {
        readonly string dataFolder = Path.Combine(Path.GetTempPath(), "phone-" + Guid.NewGuid().ToString("N"));
        protected Host Host;

        /// <summary>What the phone printed since the last boot: log lines and events.</summary>
        protected readonly System.Collections.Generic.List<string> Printed = new System.Collections.Generic.List<string>();

        protected bool WasPrinted(string line) { lock (Printed) return Printed.Contains(line); }

        protected Host Boot(Action<PhoneSettings> configure = null)
        {
            lock (Printed) Printed.Clear();
            AndroidStandIn.Phone.Out = line => { lock (Printed) Printed.Add(line); };
            var settings = PhoneSettings.Load(Path.Combine(AppContext.BaseDirectory, "phone.json"));
            settings.DataFolder = dataFolder;
            configure?.Invoke(settings);
            return Host = Host.Boot(settings);
        }

        protected static void Until(Func<bool> condition, string what, int timeoutMillis = 20000) =>
            Assert.True(Host.WaitFor(condition, timeoutMillis), "timed out waiting for " + what);

        /// <summary>Waits for the native side to call into the page, and returns the calls so far that start so.</summary>
        protected static string[] UntilScript(Host host, string start, int count = 1, int timeoutMillis = 30000)
        {
            Until(() => host.Scripts.Count(s => s.StartsWith(start)) >= count, start, timeoutMillis);
            return host.Scripts.Where(s => s.StartsWith(start)).ToArray();
        }

        /// <summary>Boots a phone and shows DiagnosticsProActivity, whose page holds the bridge.</summary>
        protected Host StartDiagnostics(Action<PhoneSettings> configure = null, string target = "DiagnosticsProActivity")
        {
            Boot(configure);
            Host.Launch(target);
            Until(() => Host.Current is Com.Cymerio.Diagnostics.DiagnosticsProActivity && Host.WebView.Url != null, "DiagnosticsProActivity");
            Host.Settle();
            return Host;
        }

        public virtual void Dispose()
        {
            // The app's statics outlive the phone in this process: stop its vehicle link as an app exit would.
            Diagnostics.Common.SharedComm.resetSelf();
            try { Directory.Delete(dataFolder, true); } catch (IOException) { }
        }
    }
}
