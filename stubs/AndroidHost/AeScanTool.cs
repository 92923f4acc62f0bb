// Stand-in for the AE scan tool at the far end of its Bluetooth link: the project's AE_DemoDevice,
// which answers setup, VIN, vehicle, connect and trouble-code commands, plus what it leaves
// unanswered, as ADVehicleConnectionAE and ScanToolClient expect it: sensors are scheduled without
// a reply and then stream update-sensor-value lines; actuation, stop and disconnect commands get a
// result line; transmission, product line and transfer case settings get the settings block.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VehicleConnectivity.BelroVio;

namespace AndroidHost
{
    public class AeScanTool : AE_DemoDevice
    {
        readonly Dictionary<int, double[]> ranges = new Dictionary<int, double[]>();
        readonly SortedSet<int> active = new SortedSet<int>();
        readonly Random random = new Random();
        readonly Timer stream;

        public AeScanTool()
        {
            stream = new Timer(_ => SendSensorValues(), null, 250, 250);
        }

        void Queue(object reply)
        {
            lock (_readLock)
                _readBuffer?.Add(JsonConvert.SerializeObject(reply) + "\r\n");
        }

        static object Result(string command) => new Dictionary<string, string> { { "command", command }, { "result", "true" }, { "message", "" } };

        public override void Write(byte[] buffer, int offset, int count)
        {
            JObject cmd;
            try { cmd = JObject.Parse(Encoding.UTF8.GetString(buffer, offset, count)); }
            catch (JsonException) { cmd = null; }
            string name = (string)cmd?["command"];
            switch (name)
            {
                case "activate-sensor":
                    lock (active) active.Add((int)cmd["sensor-index"]);
                    return;
                case "deactivate-sensor":
                    lock (active) active.Remove((int)cmd["sensor-index"]);
                    return;
                case "stop-all-sensors":
                    lock (active) active.Clear();
                    Queue(Result(name));
                    return;
                case "activate-actuation":
                case "deactivate-actuation":
                case "stop-all-actuations":
                case "disconnect-from-vehicle":
                    Queue(Result(name));
                    return;
                case "update-actuation":
                    Queue(Result("command-result"));
                    return;
                case "set-transmission":
                case "set-product-line":
                case "set-transfer-case":
                    Select(name, (string)cmd[name.Substring(4).Replace('-', ' ')]);
                    return;
            }
            base.Write(buffer, offset, count);
            if (name == "connect-to-vehicle")
                LearnSensors();
        }

        /// <summary>A vehicle setting among the tool's choices; the reply is the settings block, as for the other vehicle settings.</summary>
        void Select(string command, string value)
        {
            bool known = command == "set-transmission" ? _vehInfo.TransmissionList.Contains(value)
                : command == "set-product-line" ? _vehInfo.ProductLineList.Contains(value)
                : _vehInfo.TransferCaseList.Contains(value);
            if (!known)
            {
                Queue(new Dictionary<string, string> { { "command", command }, { "result", "false" }, { "message", value + " is not a choice for this vehicle" } });
                return;
            }
            if (command == "set-transmission") _vehInfo.Transmission = value;
            else if (command == "set-product-line") _vehInfo.ProductLine = value;
            else _vehInfo.TransferCase = value;
            var request = Encoding.UTF8.GetBytes("{\"command\":\"default-settings\"}\r\n");
            base.Write(request, 0, request.Length);
            lock (_readLock)
            {
                var reply = JObject.Parse(_readBuffer[_readBuffer.Count - 1]);
                reply["command"] = command;
                _readBuffer[_readBuffer.Count - 1] = reply.ToString(Formatting.None) + "\r\n";
            }
        }

        /// <summary>The connected system's sensors and their ranges, from the reply just queued.</summary>
        void LearnSensors()
        {
            string reply;
            lock (_readLock) reply = _readBuffer.LastOrDefault();
            var sensors = (JArray)JObject.Parse(reply)["sensors"];
            lock (active)
            {
                active.Clear();
                ranges.Clear();
                for (int i = 0; i < sensors.Count; i++)
                {
                    double.TryParse((string)sensors[i]["min"], NumberStyles.Float, CultureInfo.InvariantCulture, out var min);
                    double.TryParse((string)sensors[i]["max"], NumberStyles.Float, CultureInfo.InvariantCulture, out var max);
                    ranges[i] = new[] { min, Math.Max(min, max) };
                }
            }
        }

        /// <summary>A reading of every active sensor, within its range.</summary>
        void SendSensorValues()
        {
            var values = new List<object>();
            lock (active)
                foreach (var index in active.Where(ranges.ContainsKey))
                {
                    var r = ranges[index];
                    var value = r[0] + random.NextDouble() * (r[1] - r[0]);
                    values.Add(new Dictionary<string, object> { { "sensor-index", index }, { "number-value", value.ToString("0.##", CultureInfo.InvariantCulture) }, { "text-value", "" } });
                }
            if (values.Count > 0)
                Queue(new Dictionary<string, object> { { "command", "update-sensor-value" }, { "sensors", values } });
        }

        protected override void Dispose(bool disposing)
        {
            stream.Dispose();
            base.Dispose(disposing);
        }
    }
}
