/*
 * Tests the app's utility classes on the booted device host: Storage, which keeps values in named
 * preference files or a default one; Logger, which can also append lines to log_*.txt files on
 * external storage; StatusHandler, which sends each message to one callback by its What code; and
 * the password and key-based encryption helpers. The first two tests call Boot before touching the
 * device and wait on results with Until.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Com.Cymerio.Diagnostics.Util;
using Javax.Crypto;
using Xunit;

namespace Tests.App
{
    public class UtilTests : PhoneTest
    {
        [Fact]
        public void Storage_NamedFilesKeepTheirOwnValues_AndLoggerWritesToFile()
        {
            Boot();
            // Set first, since the Storage calls below must use the same preferences that
            // Application.Context reads directly.
            Storage.SetContext(Application.Context);
            // The arguments run value, key, file name, so the value lands under the device address
            // in the "renamed_devices" file, as the direct read confirms.
            Storage.StoreString("OBDLink MX", "00:04:3E:10:00:01", "renamed_devices");
            Storage.StoreBoolean(true, "intro_shown");
            Assert.Equal("OBDLink MX", Application.Context.GetSharedPreferences("renamed_devices", FileCreationMode.Private).GetString("00:04:3E:10:00:01", null));
            // Without a file name the read goes to another store, where the key is missing and the
            // result is the empty string, not null.
            Assert.Equal("", Storage.GetString("00:04:3E:10:00:01"));
            Assert.True(Storage.GetBoolean("intro_shown"));
            // After removal the named file also gives "", so a missing key reads as empty
            // whichever file is asked.
            Storage.RemoveData("00:04:3E:10:00:01", "renamed_devices");
            Assert.Equal("", Storage.GetString("00:04:3E:10:00:01", "renamed_devices"));

            new Logger("BELTEVO", true, true).LogError("loss of comm");
            // The third argument turns file output off; the Single() check below shows this logger
            // adds neither the line nor a second log file.
            new Logger("BELTEVO", true, false).LogError("not to file");
            var folder = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
            // Waits until any log_*.txt file holds the line, rather than reading one fixed file
            // name.
            Until(() => Directory.GetFiles(folder, "log_*.txt").Any(f => File.ReadAllText(f).Contains("loss of comm")), "the log file");
            Assert.DoesNotContain("not to file", File.ReadAllText(Directory.GetFiles(folder, "log_*.txt").Single()));

            // without storage the line is lost, not the app, and lines are written again once storage is back
            var logger = new Logger("BELTEVO", true, true);
            // The recursive delete also removes the earlier log file, so the final wait can only
            // pass on a file written after storage returns, by this same logger object.
            Directory.Delete(folder, true);
            logger.LogError("no storage");
            Host.Settle(500);
            Directory.CreateDirectory(folder);
            logger.LogError("storage back");
            Until(() => Directory.GetFiles(folder, "log_*.txt").Any(f => File.ReadAllText(f).Contains("storage back")), "the log file again");
        }

        /// <summary>
        /// Records which callback each message reached; the handler is bound to the main looper, so
        /// callbacks run on that thread and the list is locked against the test thread reading it.
        /// </summary>
        class Status : StatusHandler
        {
            public readonly System.Collections.Generic.List<string> Seen = new System.Collections.Generic.List<string>();
            public Status() : base(Android.OS.Looper.MainLooper) { }
            public override void onDidStart(Android.OS.Message message) { lock (Seen) Seen.Add("start"); }
            public override void onDidSucceed(Android.OS.Message message) { lock (Seen) Seen.Add("succeed"); }
            public override void onDidClosed(Android.OS.Message message) { lock (Seen) Seen.Add("closed"); }
            public override void onDidError(Android.OS.Message message) { lock (Seen) Seen.Add("error"); }
        }

        [Fact]
        public void StatusHandler_SendsEachMessageToItsCallback()
        {
            Boot();
            var handler = new Status();
            // Sent in an order unlike the callbacks' declaration, so the final check proves both
            // that each What value reaches its own callback and that messages are handled in the
            // order sent.
            foreach (var what in new[] { StatusHandler.DID_START, StatusHandler.DID_ERROR, StatusHandler.DID_SUCCEED, StatusHandler.DID_CLOSED })
            {
                var message = handler.ObtainMessage();
                message.What = what;
                handler.SendMessage(message);
            }
            Until(() => { lock (handler.Seen) return handler.Seen.Count == 4; }, "the four callbacks");
            Assert.Equal(new[] { "start", "error", "succeed", "closed" }, handler.Seen);
        }

        /// <summary>
        /// Turns a decryption that throws a Java runtime exception into null, so a wrong key passes
        /// the NotEqual checks whether it fails the padding check or yields other text.
        /// </summary>
        static string Attempt(Func<string> decrypt)
        {
            try { return decrypt(); }
            catch (Java.Lang.RuntimeException) { return null; }
        }

        [Fact]
        public void Crypto_RoundTrips_WrongPasswordFails()
        {
            var sealedText = "AND-1234".encryptWithPassword("secret");
            // Two ']' delimiters split the sealed text into three parts.
            Assert.Equal(3, sealedText.Split(']').Length);
            Assert.Equal("AND-1234", sealedText.decryptUsingPassword("secret"));
            // a wrong key fails the padding check, or, rarely, passes it with other bytes
            Assert.NotEqual("AND-1234", Attempt(() => sealedText.decryptUsingPassword("other")));
            Assert.Throws<Java.Lang.IllegalArgumentException>(() => "no-delimiters".decryptUsingPassword("secret"));

            var key = (SecretKey)Crypto.generateAesKey();
            // 32 encoded bytes make a 256-bit AES key.
            Assert.Equal(32, key.GetEncoded().Length);
            var withKey = Crypto.encryptAesCbc("vin 1G1ZD5E07CF000000", key);
            Assert.Equal("vin 1G1ZD5E07CF000000", Crypto.decryptAesCbc(withKey, key));
            // A second, freshly generated key must not recover the plaintext.
            Assert.NotEqual("vin 1G1ZD5E07CF000000", Attempt(() => Crypto.decryptAesCbc(withKey, (SecretKey)Crypto.generateAesKey())));
        }
    }
}
