/*
 * Drives the diagnostics screen's JavaScript bridge through Host.Call by method name, against the
 * adapter address Mx or the "demo_mode" vehicle, and checks both the values returned and the
 * NativeInterface scripts the app sends to the page, which Host.Scripts keeps in order. Most tests
 * begin with Connect, which runs the connect sequence and waits for the supported-PID report.
 * Values filled by the status poll are waited for before they are asserted. Stop and cancel calls
 * are checked by letting the host settle and confirming that the script count no longer grows.
 */
using System;
using System.Linq;
using AndroidHost;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.App
{
    /// <summary>The ELM327 adapter over Bluetooth, from executeOBDConnectSequence to the reads the page makes.</summary>
    public class VehicleTests : PhoneTest
    {
        const string Mx = "00:04:3E:10:00:01";

        /// <summary>
        /// Starts the diagnostics screen, runs the connect sequence for the given address and waits
        /// for the supportedPids script, which the first test shows comes after the connected
        /// report, so on return both the VIN and the PIDs have been reported.
        /// </summary>
        Host Connect(string device = Mx)
        {
            StartDiagnostics();
            Host.Call("executeOBDConnectSequence", device);
            UntilScript(Host, "NativeInterface.supportedPids(");
            return Host;
        }

        /// <summary>
        /// Bridge calls return JSON text with the codes in its "response" array; the cast fails if
        /// a call returns anything but a string, and an empty string does not parse.
        /// </summary>
        static string[] Codes(object json) => JObject.Parse((string)json)["response"].ToObject<string[]>();

        [Fact]
        public void Connect_ReportsVinThenPids_AndReadsProtocolAndVin()
        {
            Connect();
            var scripts = Host.Scripts;
            // Exact match: the connected report carries only the VIN, as JSON.
            int connected = scripts.FindIndex(s => s == "NativeInterface.connected('{\"vin\":\"1G1ZD5E07CF000000\"}')");
            Assert.True(connected >= 0);
            // supportedPids must come later in the script list than connected.
            Assert.True(scripts.FindIndex(s => s.StartsWith("NativeInterface.supportedPids('{\"pids\":[")) > connected);
            Assert.Equal("ISO 15765-4", Host.Call("getProtocol"));
            Assert.Equal("1G1ZD5E07CF000000", Host.Call("getVIN"));
            Assert.Equal(Mx, Host.Call("getLastConnectedDevice"));

            Assert.Equal(0, Host.Call("disconnectCurrentId"));
            // After disconnecting, the call gives an empty string rather than JSON, so Codes is
            // not used here.
            Assert.Equal("", Host.Call("getTroubleCodes"));
            Until(() => WasPrinted("D/Receiver Called: BluetoothDevice: ACTION_ACL_DISCONNECTED"), "the link's ACL disconnect to reach the receiver");
        }

        [Fact]
        public void Connect_DemoModeUsesTheMockVehicle_BadAddressFails()
        {
            StartDiagnostics();
            // The "demo_mode" address selects the built-in vehicle instead of a Bluetooth device.
            Host.Call("executeOBDConnectSequence", "demo_mode");
            UntilScript(Host, "NativeInterface.supportedPids(");
            Assert.Equal(17, ((string)Host.Call("getVIN")).Length);
            Host.Call("disconnectCurrentId");

            // A well-formed address that no adapter answers reports connectionFailed, as does the
            // malformed one below.
            Host.Call("executeOBDConnectSequence", "00:04:3E:99:00:09");
            UntilScript(Host, "NativeInterface.connectionFailed(");
            Host.Call("executeOBDConnectSequence", "not-an-address");
            // The count 2 waits for a second failure script, since the first is still in the list.
            UntilScript(Host, "NativeInterface.connectionFailed(", 2);
        }

        [Fact]
        public void TroubleCodes_ReadPendingAndClear()
        {
            Connect();
            // the codes come with the first status poll after the connection
            Until(() => Codes(Host.Call("getTroubleCodes")).Length > 0, "the first status poll");
            Assert.Equal(new[] { "P0011", "P0101", "U0100" }, Codes(Host.Call("getTroubleCodes")));
            Assert.Equal(new[] { "P0107", "P2A00", "P0300" }, Codes(Host.Call("getPendingTroubleCodes")));
            Assert.Equal("Success", Host.Call("clearTroubleCodes"));
            // Polled rather than read once, so the emptied list may show up on a later read.
            Until(() => Codes(Host.Call("getTroubleCodes")).Length == 0, "the codes to clear");
            Assert.Equal(false, Host.Call("isMilActive"));
        }

        [Fact]
        public void EmissionsFreezeFrameAndLiveData()
        {
            Connect();
            Until(() => (bool)Host.Call("isMilActive"), "the first status poll");
            Assert.Contains("{\"name\":\"Misfire\",\"value\":\"Complete\"}", (string)Host.Call("getStatusOfContinuousMonitors"));
            Assert.Contains("{\"name\":\"EGR\",\"value\":\"Not_Supported\"}", (string)Host.Call("getStatusOfNonContinuousMonitors"));
            Assert.Contains("Misfire", (string)Host.Call("getContinuousEmissionMonitorNames"));
            Assert.Contains("Catalyst", (string)Host.Call("getNonContinuousEmissionMonitorNames"));

            // The frame index goes over the bridge as a string.
            Assert.Equal(true, Host.Call("isFreezeFrameDataPresent", "0"));
            Assert.Contains("\"result\":\"P0011\"", (string)Host.Call("readFreezeFrameData", "0"));

            var widgets = JArray.Parse((string)Host.Call("getSensors"));
            // Each widget lists its gauges by numeric PID; 12 is 0x0C.
            Assert.Contains(widgets, w => w["gauges"].Any(g => (int)g["pid"] == 12));
            Host.Call("startSensorScanning", "{\"pids\":[12,13]}");
            // Waits for three data scripts and checks that the last one carries PID 12.
            var data = UntilScript(Host, "NativeInterface.receiveSensorData(", 3);
            Assert.Contains("{\"pid\":12,\"value\":", data.Last());
            Host.Call("cancelSensorScanning");
            // The 500 ms settle lets any read already under way report; the count taken then must
            // stay the same through another second for the cancel to pass.
            Host.Settle(500);
            int count = UntilScript(Host, "NativeInterface.receiveSensorData(").Length;
            Host.Settle(1000);
            Assert.Equal(count, Host.Scripts.Count(s => s.StartsWith("NativeInterface.receiveSensorData(")));
        }

        [Fact]
        public void PerformanceTest_ReportsAveragesThenFinishes_StopEndsIt()
        {
            Connect("demo_mode");
            Host.Call("startPerformanceTest");
            UntilScript(Host, "NativeInterface.finishedTest()");
            var averages = Host.Scripts.Where(s => s.StartsWith("NativeInterface.receiveTestData(")).ToArray();
            Assert.True(averages.Length > 10);
            // Each average is a bare number, possibly in exponent form such as 1.5E-05, as the
            // pattern allows digits, dots, E and minus.
            Assert.Matches(@"^NativeInterface\.receiveTestData\([0-9.E-]+\)$", averages[0]);

            Host.Call("startPerformanceTest");
            // One data script more than the first run produced shows the second run has started
            // reporting.
            UntilScript(Host, "NativeInterface.receiveTestData(", averages.Length + 1);
            Host.Call("stopPerformanceTest");
            Host.Settle(300);
            int count = Host.Scripts.Count(s => s.StartsWith("NativeInterface.receiveTestData("));
            Host.Settle(1000);
            Assert.Equal(count, Host.Scripts.Count(s => s.StartsWith("NativeInterface.receiveTestData(")));
            // Only the first run's finishedTest exists, so stopping the second run does not report
            // a finish.
            Assert.Single(Host.Scripts, "NativeInterface.finishedTest()");
        }

        [Fact]
        public void SensorService_PollsStatus_AndReportsTheLostAdapter()
        {
            Connect();
            Host.Call("setUpSensorsReaderService");
            Host.Settle(500);
            // Turning the host's Bluetooth off drops the link while the service runs.
            Host.Bluetooth(false);
            UntilScript(Host, "NativeInterface.connectionDropped()");
            Host.Call("tearDownSensorsReaderService");
        }
    }
}
