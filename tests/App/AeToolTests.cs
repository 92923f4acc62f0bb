/*
 * Runs the AE scan tool's bridge calls in the order the page makes them, on a phone booted with
 * DiagnosticsProActivity shown. Each test connects to the tool at one Bluetooth address and waits
 * for the native side's callback into the page before it makes the next call that depends on it.
 * Setting calls send no answer back, so the tests pause 300 ms after each one. Results are checked
 * three ways: through return values, through the scripts run in the page, and through lines in the
 * phone's printed log.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.App
{
    /// <summary>The AE scan tool over Bluetooth: setup, vehicle, system, sensors and actuations, as the page drives them.</summary>
    public class AeToolTests : PhoneTest
    {
        /// <summary>
        /// The Bluetooth address that every test passes to executeAEConnectSequence.
        /// </summary>
        const string Ae = "00:04:3E:20:00:02";

        /// <summary>
        /// Boots a fresh phone and connects the tool and then the named system. It returns only
        /// after both connect callbacks have reached the page, because aeConnectSystem must not run
        /// before the device callback.
        /// </summary>
        void ConnectSystem(string system)
        {
            StartDiagnostics();
            Host.Call("executeAEConnectSequence", Ae);
            UntilScript(Host, "NativeInterface.aeConnectedDevice(");
            Host.Call("aeConnectSystem", system);
            UntilScript(Host, "NativeInterface.aeConnectedSystem(");
        }

        [Fact]
        public void ConnectAndSetup_ThroughToASystem()
        {
            StartDiagnostics();
            Host.Call("executeAEConnectSequence", Ae);
            // Single asserts that exactly one device callback has arrived since this boot.
            var device = UntilScript(Host, "NativeInterface.aeConnectedDevice(").Single();
            Assert.Contains("\"interfaceTypeList\":[\"Auto Detect\",\"CAN\"]", device);
            // each setting is sent on a worker of its own and reports nothing: one at a time, as the page sets them
            foreach (var (method, value) in new[] { ("aeSetInterface", "CAN"), ("aeSetInitialization", "OBD-II Compliant"), ("aeSetUnits", "Metric") })
            {
                Host.Call(method, value);
                Host.Settle(300);
            }
            Assert.Equal("2HGFG4A55CH000000", Host.Call("aeGetVIN"));

            Host.Call("aeApplyYmme", "{\"year\":\"2012\",\"make\":\"HONDA\",\"model\":\"Civic\",\"engine\":\"L4-1.8L\"}");
            // Applying the year, make, model and engine sends one aeYmmeSet callback, and that
            // callback lists the transmissions to choose from.
            var ymme = UntilScript(Host, "NativeInterface.aeYmmeSet(").Single();
            Assert.Contains("\"transmissionList\":[\"Automatic\",\"Manual\"]", ymme);
            foreach (var (method, value) in new[] { ("aeSetProductLine", "All"), ("aeSetTransmission", "Manual"), ("aeSetTransferCase", "All") })
            {
                Host.Call(method, value);
                Host.Settle(300);
            }
            // Waits until the page has received at least three system-list updates before it picks
            // a system from them.
            UntilScript(Host, "NativeInterface.aeUpdateSystems(", 3);

            Host.Call("aeConnectSystem", "Enhanced Powertrain");
            // This must match exactly: the connected-system callback carries an empty JSON array.
            UntilScript(Host, "NativeInterface.aeConnectedSystem('[]')");
            // Trouble codes arrive some time after the connection, so the test polls until the
            // response array has an entry before it looks for particular codes.
            Until(() => JObject.Parse((string)Host.Call("getTroubleCodes"))["response"].Any(), "the system's codes");
            Assert.Contains("P1009", (string)Host.Call("getTroubleCodes"));
            Assert.Contains("B1036", (string)Host.Call("getPendingTroubleCodes"));
            // Disconnecting reports 0 on success.
            Assert.Equal(0, Host.Call("disconnectCurrentId"));
        }

        [Fact]
        public void Sensors_ActiveOnesStreamUntilStopped()
        {
            ConnectSystem("Anti-Lock Brakes System");
            var sensors = JArray.Parse((string)Host.Call("aeGetSensors"));
            Assert.Equal("ECU ID 2", (string)sensors[1]["name"]);
            Host.Call("aeActivateSensor", "1");
            // Waits for at least two sensor-data calls and checks that the latest one is for pid
            // 1.
            var data = UntilScript(Host, "NativeInterface.receiveSensorData(", 2);
            Assert.Contains("\"pid\":1,", data.Last());
            Host.Call("aeDeactivateSensor", "1");
            Host.Call("aeActivateSensor", "2");
            // After the switch, the test waits for a call whose first response entry is pid 2.
            UntilScript(Host, "NativeInterface.receiveSensorData('{\"response\":[{\"pid\":2,");
            Host.Call("aeStopAllSensors");
            // The 600 ms pause lets any calls already in flight land before the count is taken.
            // The count must then stay the same for one more second, which shows the streaming has
            // stopped.
            Host.Settle(600);
            int count = Host.Scripts.Count(s => s.StartsWith("NativeInterface.receiveSensorData("));
            Host.Settle(1000);
            Assert.Equal(count, Host.Scripts.Count(s => s.StartsWith("NativeInterface.receiveSensorData(")));
        }

        [Fact]
        public void Actuations_ActivateUpdateDeactivateStop()
        {
            ConnectSystem("Enhanced Powertrain");
            var actuations = JArray.Parse((string)Host.Call("aeGetActuations"));
            Assert.Equal("Active Control Engine Mount", (string)actuations[0]["name"]);
            foreach (var args in new[] { new[] { "aeActivateActuation", "0" }, new[] { "aeUpdateActuation", "0", "Rear Solenoid ON" },
                                         new[] { "aeDeactivateActuation", "0" }, new[] { "aeStopAllActuations" } })
            {
                // Everything after the method name is passed on as arguments. aeStopAllActuations
                // takes none.
                Host.Call(args[0], args.Skip(1).ToArray());
                Host.Settle(300);
            }
            // The stop answer belongs to the last command sent, so the checks below run only after
            // it has been printed.
            Until(() => WasPrinted("I/BELTEVO: Stop all actuations command Ok"), "the tool's answers");
            // Phone output is added to Printed from other threads, so it is read under the same
            // lock.
            lock (Printed) Assert.Equal(2, Printed.Count(l => l == "I/BELTEVO: Actuator Scheduling Ok"));
            Assert.True(WasPrinted("I/BELTEVO: Command true"));
        }
    }
}
