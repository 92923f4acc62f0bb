using System;
using System.IO;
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

        protected Host Boot(Action<PhoneSettings> configure = null)
        {
            var settings = PhoneSettings.Load(Path.Combine(AppContext.BaseDirectory, "phone.json"));
            settings.DataFolder = dataFolder;
            configure?.Invoke(settings);
            return Host = Host.Boot(settings);
        }

        protected static void Until(Func<bool> condition, string what, int timeoutMillis = 20000) =>
            Assert.True(Host.WaitFor(condition, timeoutMillis), "timed out waiting for " + what);

        public virtual void Dispose()
        {
            try { Directory.Delete(dataFolder, true); } catch (IOException) { }
        }
    }
}
