/*
 * Drives the quote web page shown by QuoteActivity. It logs when pages start and finish loading
 * and when errors occur. Once the current page finishes, it loads any URL the activity has queued.
 * It cancels any request that hits a certificate error. It closes the activity when the page
 * navigates to an addiag: link or to any URL that contains exitQuote.
 */
using System;
using System.Linq;

using Android.Util;
using Android.Webkit;
using Android.Graphics;
using Android.Net.Http;
using Android.Net;

namespace Com.Cymerio.Diagnostics
{
    public class AD_Quote_WebViewClient : WebViewClient
    {
        QuoteActivity AD_Quote_Activity { get; set; }

        public AD_Quote_WebViewClient(QuoteActivity activity)
        {
            AD_Quote_Activity = activity;
        }

        override public void OnPageStarted(WebView view, string url, Bitmap favicon)
        {
            base.OnPageStarted(view, url, favicon);
            Log.Info(QuoteActivity.TAG, "Loading started");
        }


        override public void OnPageFinished(WebView view, String url)
        {
            base.OnPageFinished(view, url);

            Log.Info(QuoteActivity.TAG, "Loading finished");

            // Clearing QueuedPage after loading it means the queued URL loads only once; otherwise
            // the queued page's own OnPageFinished would load it again endlessly.
            if (!string.IsNullOrWhiteSpace(AD_Quote_Activity.QueuedPage))
            {
                view.LoadUrl(AD_Quote_Activity.QueuedPage);
                AD_Quote_Activity.QueuedPage = "";
            }
        }


        public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
        {
            base.OnReceivedError(view, errorCode, description, failingUrl);
            Log.Verbose(QuoteActivity.TAG, "error received " + errorCode + " desc " + description);
        }

        public override void OnReceivedSslError(WebView view, SslErrorHandler handler, SslError error)
        {
            Log.Verbose(QuoteActivity.TAG, "ssl error received " + error + " error code " + error.PrimaryError + " The request will be cancelled");

            //reject invalid certificates
            handler.Cancel();
        }


        public override bool ShouldOverrideUrlLoading(WebView view, String url)
        {
            // The exitQuote test looks anywhere in the URL, including the query, while the addiag
            // test looks only at the scheme.
            var uri = new System.Uri(url);

            //Check for exitQuote or addiag
            if (uri.Scheme == "addiag" || url.Contains("exitQuote"))
            {
                AD_Quote_Activity.Finish();
                // Returning true stops the WebView from loading the exit URL; every other URL
                // returns false and loads normally.
                return true;
            }

            return false;
        }
    }
}
