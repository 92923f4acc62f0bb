/*
 * Checks the bridge's Bluetooth calls against the phone's Bluetooth with DiagnosticsProActivity
 * shown. It covers the adapter's state and the enable request, discovery, pairing and unpairing,
 * and the names and records the app keeps for each address. Action calls answer 0 for success, and
 * device events reach the page as scripts that UntilScript waits for.
 */
using System.Linq;
using Android.Bluetooth;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.App
{
    /// <summary>The phone's Bluetooth through the bridge: adapter, discovery, pairing, device names and bookkeeping.</summary>
    public class BluetoothTests : PhoneTest
    {
        /// <summary>
        /// Mx is already among the paired devices in these tests. Lx starts unpaired and is found
        /// by discovery.
        /// </summary>
        const string Mx = "00:04:3E:10:00:01", Lx = "00:04:3E:30:00:03";

        [Fact]
        public void Adapter_AvailableEnabledAndEnableRequest()
        {
            StartDiagnostics();
            Assert.Equal(true, Host.Call("isBTAvailable"));
            Assert.Equal(true, Host.Call("isBTEnabled"));
            // The adapter is switched off from the host's side, outside the app.
            Host.Bluetooth(false);
            Assert.Equal(false, Host.Call("isBTEnabled"));
            Host.Call("enableDeviceBluetooth");
            // The enable request leaves the app as an outside intent, and the test then polls
            // until the adapter is back on.
            Assert.Equal(BluetoothAdapter.ActionRequestEnable, Host.OutsideIntents.Single().Action);
            Until(() => BluetoothAdapter.DefaultAdapter.IsEnabled, "the enable request's answer");
            // one for the switch off, one for the switch on, one for the enable request's result
            UntilScript(Host, "NativeInterface.btStatusChange()", 3);

            // A null Bluetooth setting boots a phone with no adapter, so both checks answer false.
            StartDiagnostics(s => s.Bluetooth = null);
            Assert.Equal(false, Host.Call("isBTAvailable"));
            Assert.Equal(false, Host.Call("isBTEnabled"));
        }

        [Fact]
        public void DiscoveryAndPairing()
        {
            StartDiagnostics();
            Assert.Equal(0, Host.Call("startDeviceDiscovery"));
            // Waits for at least two devices to be found, one of which must be the LX with its
            // name.
            var found = UntilScript(Host, "NativeInterface.onDeviceFound(", 2);
            Assert.Contains(found, f => f.Contains(Lx) && f.Contains("OBDLink LX"));
            Assert.Equal(0, Host.Call("cancelDeviceDiscovery"));

            Assert.Equal(false, Host.Call("isDevicePaired", Lx));
            Assert.Equal(0, Host.Call("pairWithDevice", Lx));
            UntilScript(Host, "cymerioApp.getDashboard().obd2ScreenView.devicePaired('" + Lx + "')");
            Assert.Equal(true, Host.Call("isDevicePaired", Lx));
            var paired = JArray.Parse((string)Host.Call("getPairedDevices"));
            Assert.Contains(paired, d => (string)d["deviceId"] == Lx);

            Assert.Equal(0, Host.Call("unpairDevice", Lx));
            UntilScript(Host, "cymerioApp.getDashboard().obd2ScreenView.deviceUnpaired('" + Lx + "')");
            Assert.Equal(false, Host.Call("isDevicePaired", Lx));
            // A malformed address gives a nonzero result.
            Assert.NotEqual(0, Host.Call("pairWithDevice", "not-an-address"));

            Assert.Equal("OBDLink MX", Host.Call("getDeviceName", Mx));
            Assert.Equal("{\"first\":[\"OBDLink\"],\"second\":\"0\"}", Host.Call("getDeviceIds"));
        }

        [Fact]
        public void DeviceNamesAndBookkeeping()
        {
            StartDiagnostics();
            Host.Call("renameDevice", "{\"deviceId\":\"" + Mx + "\",\"name\":\"Shop adapter\"}");
            Assert.Contains(JArray.Parse((string)Host.Call("getPairedDevices")), d => (string)d["name"] == "Shop adapter");
            Host.Call("unnameDevice", Mx);
            Assert.Contains(JArray.Parse((string)Host.Call("getPairedDevices")), d => (string)d["name"] == "OBDLink MX");

            Host.Call("renameBTDevice", Mx, "Bay 2");
            // "bay 2" matches the stored name "Bay 2", so this name check ignores case.
            Assert.Equal(true, Host.Call("isDeviceNamePresent", "bay 2"));
            Assert.Equal(false, Host.Call("isDeviceNamePresent", "Bay 3"));

            Host.Call("addLocalPairedDevice", Mx, "OBDLink MX");
            Assert.Equal("[{\"name\":\"OBDLink MX\",\"address\":\"" + Mx + "\"}]", Host.Call("getLocalPairedDevices"));
            Host.Call("setLastConnectedDongle", Mx);
            Assert.Equal(Mx, Host.Call("getLastConnectedDevice"));

            // Deleting the device also clears its local pairing record, its name and the last
            // connected device.
            Assert.Equal(true, Host.Call("deleteBTDevice", Mx));
            Assert.Equal("[]", Host.Call("getLocalPairedDevices"));
            Assert.Equal(false, Host.Call("isDeviceNamePresent", "Bay 2"));
            Assert.Equal("", Host.Call("getLastConnectedDevice"));
        }
    }
}
