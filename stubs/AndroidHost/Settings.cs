// Stand-in for the phone's hardware: what the host's settings file says the phone has.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace AndroidHost
{
    public class PhoneSettings
    {
        /// <summary>Where the app's preferences and files live; relative to the settings file.</summary>
        public string DataFolder { get; set; } = "phone-data";
        public bool Network { get; set; } = true;
        /// <summary>A PGM image the camera sees, or null: the phone has no camera.</summary>
        public string Camera { get; set; }
        public BluetoothSettings Bluetooth { get; set; }

        public class BluetoothSettings
        {
            public bool Enabled { get; set; } = true;
            public string Name { get; set; } = "Phone";
            public string Address { get; set; } = "00:11:22:AA:BB:CC";
            public List<DeviceSettings> Devices { get; set; } = new List<DeviceSettings>();
        }

        public class DeviceSettings
        {
            public string Name { get; set; }
            public string Address { get; set; }
            public bool Bonded { get; set; }
            public bool Discoverable { get; set; }
            /// <summary>What answers at the remote end: "elm327", "ae", or null (out of reach).</summary>
            public string Remote { get; set; }
        }

        public static PhoneSettings Load(string path)
        {
            var settings = JsonConvert.DeserializeObject<PhoneSettings>(File.ReadAllText(path));
            var folder = Path.GetDirectoryName(Path.GetFullPath(path));
            settings.DataFolder = Path.Combine(folder, settings.DataFolder);
            if (settings.Camera != null)
                settings.Camera = Path.Combine(folder, settings.Camera);
            return settings;
        }
    }
}
