/*
 * Tests VIN scanning from the page's request to its vinScanCode callback. Each case boots the
 * phone with a camera picture drawn by Barcode, or with no camera, then asks for a scan and checks
 * the vin and error code the page receives. A second part of one test calls the activity's result
 * handler directly with a made-up scan, to check how quotes and backslashes are escaped.
 */
using System;
using System.IO;
using System.Reflection;
using Android.App;
using Android.Content;
using AndroidStandIn;
using Com.Cymerio.Diagnostics;
using Xunit;

namespace Tests.App
{
    /// <summary>VIN scanning: the page asks, ScannerActivity reads the camera through ZBar, the page gets the result.</summary>
    public class ScannerTests : PhoneTest
    {
        /// <summary>
        /// A camera folder of its own for each test instance. It is deleted after the test.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "camera-" + Guid.NewGuid().ToString("N"));

        public ScannerTests() { Directory.CreateDirectory(folder); }

        public override void Dispose() { Directory.Delete(folder, true); base.Dispose(); }

        void Camera(string picture)
        {
            // A null picture boots a phone with no camera. Otherwise the barcode is written to
            // camera.pgm and used as the camera picture.
            StartDiagnostics(s => s.Camera = picture == null ? null : Barcode.WritePgm(Path.Combine(folder, "camera.pgm"), picture));
            // cameraReady is static and outlives each boot, so it is set back to -1 after every
            // boot.
            typeof(JavaScriptInterface).GetField("cameraReady", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
        }

        [Fact]
        public void VinStartScan_ReturnsTheVinToThePage()
        {
            Camera("1G1ZD5E07CF000000");
            Assert.Equal(true, Host.Call("isBarCodeFeatureEnabled"));
            Host.Call("vinStartScan");
            Assert.Equal("NativeInterface.vinScanCode({vin: '1G1ZD5E07CF000000', error: 0})",
                UntilScript(Host, "NativeInterface.vinScanCode(")[0]);
            Assert.IsType<DiagnosticsProActivity>(Host.Current);

            // whatever the scanned text holds, it reaches the page as one quoted string
            var activity = Host.Current;
            // The activity's own request code is used, so OnActivityResult treats the intent as a
            // barcode-scan result.
            var scan = typeof(DiagnosticsProActivity).GetField("REQUEST_BARCODE_SCAN", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(activity);
            var result = new Intent().PutExtra("KEY_SCAN_RESULT", "O'NEIL \\ 42");
            // The activity's callback is invoked on the UI thread, where the activity runs.
            Phone.OnUiThread(() => typeof(DiagnosticsProActivity).GetMethod("OnActivityResult", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(activity, new object[] { scan, Result.Ok, result }));
            // In the script, the quote is sent escaped as \' and the backslash is doubled.
            Assert.Equal(@"NativeInterface.vinScanCode({vin: 'O\'NEIL \\ 42', error: 0})", UntilScript(Host, "NativeInterface.vinScanCode(", 2)[1]);
        }

        [Fact]
        public void Scanner_DropsImportPrefix_ReportsNoCameraAndTimeOuts()
        {
            Camera("I1G1ZD5E07CF000000");
            Host.Call("scanBarCode", "");
            Assert.Equal("NativeInterface.vinScanCode({vin: '1G1ZD5E07CF000000', error: 0})", UntilScript(Host, "NativeInterface.vinScanCode(")[0]);

            Camera(null);
            Assert.Equal(false, Host.Call("isBarCodeFeatureEnabled"));
            Host.Call("scanBarCode", "");
            // Without a camera, the scan feature reports disabled and a scan answers at once with
            // error 2.
            Assert.Equal("NativeInterface.vinScanCode({vin: '', error: 2})", UntilScript(Host, "NativeInterface.vinScanCode(")[0]);

            // a code that is not a VIN is read, but never accepted: the countdown ends the scan
            Camera("PART-42");
            Host.Call("scanBarCode", "");
            Assert.Equal("NativeInterface.vinScanCode({vin: '', error: 1})", UntilScript(Host, "NativeInterface.vinScanCode(")[0]);

            // nothing readable at all: the ten-second countdown ends the scan
            Camera("");
            Host.Call("scanBarCode", "");
            Assert.Equal("NativeInterface.vinScanCode({vin: '', error: 1})", UntilScript(Host, "NativeInterface.vinScanCode(", 1, 20000)[0]);
        }
    }
}
