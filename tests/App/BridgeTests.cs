/*
 * Calls the bridge's methods that need no vehicle, by the names the page uses. It checks their
 * return values, the phone's printed log, the WebView's state and the shared preferences. Changes
 * that land on the UI thread are read only after Host.Settle. Static state that outlives a boot is
 * cleared by reflection where a test needs a clean start.
 */
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Views;
using AndroidStandIn;
using Com.Cymerio.Diagnostics;
using Com.Cymerio.Diagnostics.Util;
using Xunit;

namespace Tests.App
{
    /// <summary>The NativeInterface bridge's jobs that need no vehicle, called as the page calls them.</summary>
    public class BridgeTests : PhoneTest
    {
        [Fact]
        public void AppInfoAndFlags()
        {
            StartDiagnostics();
            Assert.Equal(true, Host.Call("isNetworkAvailable"));
            Assert.Equal(true, Host.Call("isAndroidPlatform"));
            Assert.Equal("release", Host.Call("getCurrentBuildConfig"));
            Assert.Equal("com.cymerio.diagnostics", Host.Call("getApplicationPackageName"));
            Assert.Equal("1.0", Host.Call("getVersionName"));
            // The OS version comes back as a string.
            Assert.Equal("19", Host.Call("getOSVersion"));
            Assert.Equal(true, Host.Call("isCommunityEnabled"));
            Assert.Equal(true, Host.Call("isBookmarkEnabled"));
            Assert.Equal(true, Host.Call("isFFEnabled"));
            Assert.Equal(false, Host.Call("isFFHistoryEnabled"));
            Assert.Equal(true, Host.Call("isMonitorEnabled"));
        }

        [Fact]
        public void Logging()
        {
            StartDiagnostics();
            Assert.Equal(true, Host.Call("logInfo", "page ready"));
            Assert.Equal(true, Host.Call("logError", "page failed"));
            Assert.True(WasPrinted("I/JavaScriptInterface: page ready"));
            Assert.True(WasPrinted("E/JavaScriptInterface: page failed"));
        }

        [Fact]
        public void WebViewControl()
        {
            var activity = (DiagnosticsProActivity)StartDiagnostics().Current;
            var web = Host.WebView;
            Host.Call("setWebviewUserAgent", "Shop/2.0");
            Host.Call("setZoomSupport", "true");
            Host.Call("setAdjustPanSoftInputMode");
            // Lets the posted WebView and window changes take effect before they are read.
            Host.Settle();
            Assert.Equal("Shop/2.0", web.Settings.UserAgentString);
            Assert.True(web.Settings.BuiltInZoomControls);
            // After setAdjustPanSoftInputMode, the window's soft input mode is expected to be
            // AdjustNothing.
            Assert.Equal(SoftInput.AdjustNothing, activity.Window.Attributes.SoftInputMode);

            // Going back from the #/codes route returns to the bare index URL. The going-back flag
            // then stays true until resetGoingBack clears it.
            Host.Navigate("file:///android_asset/index.html#/codes");
            Host.Call("goBack");
            Host.Settle();
            Assert.Equal(true, Host.Call("isGoingBack"));
            Assert.Equal("file:///android_asset/index.html", web.Url);
            Host.Call("resetGoingBack");
            Assert.Equal(false, Host.Call("isGoingBack"));

            Host.Navigate("file:///android_asset/index.html#/codes");
            Host.Call("clearWebViewBackHistory");
            Host.Settle();
            // With the back history cleared, goBack has nowhere to go and closes the activity, so
            // Current becomes null.
            Assert.False(web.CanGoBack());
            Host.Call("goBack");
            Until(() => Host.Current == null, "goBack with no history to close the screen");
        }

        [Fact]
        public void OnboardingFlags_SetAndKept()
        {
            StartDiagnostics();
            foreach (var flag in new[] { "IntroShown", "DisclaimerAccepted", "TermsAndConditionAccepted" })
            {
                // Each flag is read false, set, and then read true, by the method names "is" and
                // "set" plus the flag's name.
                Assert.Equal(false, Host.Call("is" + flag));
                Host.Call("set" + flag);
                Assert.Equal(true, Host.Call("is" + flag));
            }
            // the page's flags and the start screen's Storage read the same preferences file
            Assert.True(Storage.GetBoolean("disclaimer_accepted"));
        }

        [Fact]
        public void Identity_GeneratedUuidStoredEncrypted()
        {
            StartDiagnostics();
            // mUUID is a static field and outlives earlier phones in this process, so it is
            // cleared to make the first check answer "undefined".
            typeof(JavaScriptInterface).GetField("mUUID", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Assert.Equal("undefined", Host.Call("isUUIDAvailable"));
            var uuid = (string)Host.Call("generateUUID");
            // The generated id is "AND-" followed by 36 characters of hex digits and dashes.
            Assert.Matches("^AND-[0-9A-F-]{36}$", uuid);
            Host.Call("storeUUID", uuid);
            // The stored preference does not contain the plain id; it is kept encrypted.
            Assert.DoesNotContain(uuid, Storage.GetString("UUID"));
            // Once an id is stored, the availability check returns that id followed by ":CYMERIO".
            Assert.Equal(uuid + ":CYMERIO", Host.Call("isUUIDAvailable"));

            // The device name is empty until one is stored under device_name.
            Assert.Equal("", Host.Call("getDeviceName"));
            Storage.StoreString("Bay 3 tablet", "device_name");
            Assert.Equal("Bay 3 tablet", Host.Call("getDeviceName"));
        }

        [Fact]
        public void StorePage_OpensOutside()
        {
            StartDiagnostics();
            Host.Call("openStorePage");
            // Single asserts that opening the store page sent exactly one outside intent.
            Assert.Equal("http://play.google.com/store/apps/details?id=com.cymerio.diagnostics", Host.OutsideIntents.Single().Data.ToString());
        }

        [Fact]
        public void NetworkChange_UpdatesIsNetworkAvailable()
        {
            StartDiagnostics();
            // Switching the phone's network off and on again is reflected right away in
            // isNetworkAvailable.
            Host.Network(false);
            Assert.Equal(false, Host.Call("isNetworkAvailable"));
            Host.Network(true);
            Assert.Equal(true, Host.Call("isNetworkAvailable"));
        }
    }
}
