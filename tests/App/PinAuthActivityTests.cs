/*
 * Tests the start screen's checks and its activation form against a RepairInfoServer on the port
 * read from the app's environment.js. Each start boots the phone and writes the disclaimer flag,
 * plus an encrypted token when one is given, into the activity's preferences before launch. Tests
 * wait until the start checks end, shown by the splash hiding or a dialog opening. They then tap,
 * type and press by view id or button text, and check the dialogs, what is visible and the stored
 * UUID.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using AndroidStandIn;
using Com.Cymerio.Diagnostics.Util;
using RepairInfo;
using Xunit;

namespace Tests.App
{
    public class PinAuthActivityTests : PhoneTest
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a server of its own.
        /// </summary>
        readonly RepairInfoServer server;

        public PinAuthActivityTests()
        {
            // The port is read from the same environment.js the app ships, so the app reaches this
            // server.
            server = new RepairInfoServer(RepairInfoServer.PortFromEnvironment(Path.Combine(AppContext.BaseDirectory, "Assets", "environment.js")));
        }

        /// <summary>
        /// The server is stopped before the base class resets the app's link and deletes the data
        /// folder.
        /// </summary>
        public override void Dispose() { server.Dispose(); base.Dispose(); }

        static ISharedPreferences Prefs => Application.Context.GetSharedPreferences("DiagnosticsProActivity", FileCreationMode.Private);

        void Start(bool disclaimerAccepted = true, string token = null)
        {
            Boot();
            var edit = Prefs.Edit().PutBoolean("disclaimer_accepted", disclaimerAccepted);
            if (token != null)
                edit.PutString("UUID", token.encryptWithPassword("CYMERIO_UUID_SECRET"));
            edit.Commit();
            Host.Launch();
            // The start checks end either by hiding the splash or by showing a dialog.
            Until(() => Host.View("imageSplash").Visibility != ViewStates.Visible || Host.Dialog != null, "the start checks");
        }

        bool Shown(string id) => Host.View(id).Visibility == ViewStates.Visible;

        void FillForm()
        {
            Host.Type("editTextName", "Bay 3 tablet");
            Host.Type("editTextPin", "123456");
        }

        /// <summary>
        /// A dialog matches on its title or its message. The count allows a repeat of the same
        /// dialog to be waited for.
        /// </summary>
        void UntilDialog(string title, int count = 1) =>
            Until(() => Phone.Dialogs.Count(d => d.Title == title || d.Message == title) >= count, "dialog " + title);

        [Fact]
        public void Disclaimer_ShownOnFirstStart_AcceptStoresIt_RejectCloses()
        {
            Start(disclaimerAccepted: false);
            Assert.True(Shown("disclaimerContainer"));
            Host.Tap("disclaimerButton");
            Assert.False(Shown("disclaimerContainer"));
            Assert.True(Storage.GetBoolean("disclaimer_accepted"));

            // Starting again boots a fresh phone with the flag still false, so the disclaimer
            // shows once more.
            Start(disclaimerAccepted: false);
            Host.Tap("disclaimerBtnNegative");
            Until(() => Host.Current == null, "the app to close");
        }

        [Fact]
        public void Register_RefusedByServer_ShowsItsDescription()
        {
            Start();
            FillForm();
            Host.Tap("buttonSubmit");
            // This server refuses every activation, so no UUID is stored.
            UntilDialog("This device cannot be activated: the activation service refuses all devices.");
            Assert.Equal("", Storage.GetString("UUID"));
        }

        [Fact]
        public void Register_EnterInPinField_SubmitsToo()
        {
            Start();
            FillForm();
            // Pressing Enter in the PIN field gives the same refusal dialog as tapping submit.
            Host.Enter("editTextPin");
            UntilDialog("This device cannot be activated: the activation service refuses all devices.");
        }

        [Fact]
        public void Register_MissingNameOrPin_AsksForIt()
        {
            Start();
            Host.Tap("buttonSubmit");
            // The name is asked for first. The PIN is asked for only once a name is typed.
            UntilDialog("Device Name Required");
            Host.Press("OK");
            Host.Type("editTextName", "Bay 3 tablet");
            Host.Tap("buttonSubmit");
            UntilDialog("PIN Required");
        }

        [Fact]
        public void Register_ServerDown_InternetUnavailable()
        {
            // The server is stopped before the start, so nothing is listening when the form is
            // submitted.
            server.Dispose();
            Start();
            FillForm();
            Host.Tap("buttonSubmit");
            UntilDialog("Internet Unavailable");
        }

        [Fact]
        public void StoredToken_Refused_HidesFormAndOffersClear_ThenClearWipesIt()
        {
            // The server refuses this stored token, so the form is replaced by the link that
            // clears it.
            Start(token: "AND-7F3A");
            UntilDialog("Authentication Failure");
            Until(() => Shown("textViewClearPin"), "the clear-token link");
            Assert.False(Shown("editTextPin"));
            Assert.False(Shown("buttonSubmit"));

            Host.Tap("textViewClearPin");
            UntilDialog("WARNING");
            // Confirming the warning wipes the token and shows the form again.
            Host.Press("Confirm");
            Assert.Equal("", Storage.GetString("UUID"));
            Assert.True(Shown("editTextPin"));
            Assert.False(Shown("textViewClearPin"));
        }

        [Fact]
        public void RequestPin_OpensSupportPageInABrowserChooser()
        {
            Start();
            Host.Tap("textViewRequestPin");
            var chooser = Host.OutsideIntents.Single();
            Assert.Equal(Intent.ActionChooser, chooser.Action);
            // The chooser carries the view intent for the support page in its
            // android.intent.extra.INTENT extra.
            var view = (Intent)chooser.GetParcelableExtra("android.intent.extra.INTENT");
            Assert.Equal("http://support.example/mobile-pin-request", view.Data.ToString());
        }

        [Fact]
        public void NetworkComingBack_RunsTheChecksAgain()
        {
            Start(token: "AND-7F3A");
            UntilDialog("Authentication Failure");
            // When the network comes back, the start checks run again, and the refusal brings a
            // second Authentication Failure dialog.
            Host.Network(false);
            Host.Network(true);
            UntilDialog("Authentication Failure", 2);
        }
    }
}
