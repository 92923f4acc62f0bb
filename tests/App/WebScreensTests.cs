/*
 * Checks how DiagnosticsProActivity and QuoteActivity drive their WebView: which asset page each
 * loads, where http, mailto, adquote and addiag links lead, how the back key walks page history
 * before closing the screen, and how HTTP auth challenges are answered. Host.Navigate feeds a URL
 * to the screen as a page link would, Host.Back presses back, and Host.Current is the activity in
 * front, which the tests expect to become null once the app closes.
 */
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using AndroidStandIn;
using Com.Cymerio.Diagnostics;
using Xunit;

namespace Tests.App
{
    /// <summary>DiagnosticsProActivity and QuoteActivity: their pages, links, back key and auth challenge.</summary>
    public class WebScreensTests : PhoneTest
    {
        [Fact]
        public void Diagnostics_LoadsIndexWithBridge_BackWalksHistoryThenCloses()
        {
            StartDiagnostics(target: "addiag://home");
            Assert.Equal("file:///android_asset/index.html", Host.WebView.Url);
            Assert.Equal(true, Host.Call("isAndroidPlatform"));
            Host.Navigate("file:///android_asset/index.html#/dashboard");
            // The first back returns from the dashboard route to the index page; the second finds
            // no history left and closes the screen.
            Host.Back();
            Assert.Equal("file:///android_asset/index.html", Host.WebView.Url);
            Host.Back();
            Until(() => Host.Current == null, "the app to close");
        }

        [Fact]
        public void Diagnostics_Links_BrowserMailAndQuotes()
        {
            StartDiagnostics();
            Host.Navigate("http://example.com/parts");
            Host.Navigate("mailto:shop@example.com");
            // OutsideIntents holds the intents sent out of the app in order: the http link first,
            // then the mail link.
            var outside = Host.OutsideIntents;
            Assert.Equal(Intent.ActionView, outside[0].Action);
            Assert.Equal("http://example.com/parts", outside[0].Data.ToString());
            Assert.Equal(Intent.ActionChooser, outside[1].Action);
            // The mailto link is wrapped in a chooser whose inner intent is SENDTO.
            Assert.Equal(Intent.ActionSendto, ((Intent)outside[1].GetParcelableExtra("android.intent.extra.INTENT")).Action);

            Host.Navigate("adquote://quotes");
            Until(() => Host.Current is QuoteActivity, "the quote list");
            // The quotes link opens QuoteActivity with startView set to the link's host part, and
            // the page opens on the #/quotes route.
            Assert.Equal("quotes", Host.Current.Intent.GetStringExtra("startView"));
            Until(() => Host.WebView.Url == "file:///android_asset/quote/index.html#/quotes", "the quote list page");
            Host.Back();
            Until(() => Host.Current is DiagnosticsProActivity, "back to diagnostics");

            // A vin query on the quote link carries through to the new-quote route.
            Host.Navigate("adquote://quote?vin=1G1ZD5E07CF000000");
            Until(() => Host.Current is QuoteActivity, "a new quote");
            Until(() => Host.WebView.Url == "file:///android_asset/quote/index.html#/quote/new?vin=1G1ZD5E07CF000000", "the new quote page");
        }

        [Fact]
        public void Diagnostics_AuthChallenge_AnsweredWithStoredUuid_CancelledWithout()
        {
            StartDiagnostics();
            // Clears the static UUID by reflection, since a static field keeps a value stored by
            // an earlier test in the same process and would make the first challenge proceed.
            typeof(JavaScriptInterface).GetField("mUUID", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Assert.Equal("cancel", Host.Auth("repair.example", "api").Answer);
            Host.Call("storeUUID", "AND-1234");
            // The stored UUID is sent in the proceed answer; this is the first of the five answers
            // given in a row.
            Assert.Equal("proceed AND-1234:CYMERIO CYMERIO", Host.Auth("repair.example", "api").Answer);
            // five answers are given in a row; a sixth challenge means they were refused, and it is cancelled
            for (int i = 0; i < 4; i++)
                Assert.StartsWith("proceed", Host.Auth("repair.example", "api").Answer);
            Assert.Equal("cancel", Host.Auth("repair.example", "api").Answer);
        }

        [Fact]
        public void Quote_OpensItsPage_ClosesOnAddiagOrExitQuote_BackWalksHistory()
        {
            Boot();
            // Launched from the quotes link on its own, the quote screen is expected on the
            // new-quote route, not on #/quotes as when opened from diagnostics.
            Host.Launch("adquote://quotes");
            Until(() => Host.Current is QuoteActivity && Host.WebView.Url != null, "QuoteActivity");
            Assert.Equal("file:///android_asset/quote/index.html#/quote/new", Host.WebView.Url);
            Host.Navigate("file:///android_asset/quote/index.html#/quotes");
            Host.Back();
            Assert.Equal("file:///android_asset/quote/index.html#/quote/new", Host.WebView.Url);
            // An addiag link inside the quote screen closes it, leaving no activity in front.
            Host.Navigate("addiag://home");
            Until(() => Host.Current == null, "the quote screen to close on addiag:");

            Host.Launch("adquote://quotes");
            Until(() => Host.Current is QuoteActivity, "QuoteActivity");
            // An exitQuote query on the quote page also closes the screen.
            Host.Navigate("file:///android_asset/quote/index.html?exitQuote=1");
            Until(() => Host.Current == null, "the quote screen to close on exitQuote");
        }
    }
}
