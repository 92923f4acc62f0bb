// Stand-in for the Android device, the console start: boots the phone from its settings file,
// launches the app and reads a user's actions from standard input, one command a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using AndroidStandIn;

namespace AndroidHost
{
    public static class Program
    {
        const string Help = @"commands:
  tap <id>                  tap a view (ids as in the layout, e.g. buttonSubmit)
  type <id> <text>          type into a view
  enter <id>                press Enter in a view
  press <button>            press a button of the dialog that shows
  back                      the back key
  nav <url>                 the page navigates to a URL
  call <method> [args...]   the page calls a NativeInterface method by its exported name
  network on|off            the phone's network comes or goes
  bluetooth on|off          Bluetooth is switched on or off
  camera <file.pgm>|none    what the camera sees
  auth <host> <realm>       the page's server asks for credentials
  screen                    the visible views
  wait <ms>                 let time pass
  quit";

        public static int Main(string[] args)
        {
            string settingsPath = Path.Combine(AppContext.BaseDirectory, "phone.json");
            string target = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--settings") settingsPath = args[++i];
                else if (args[i] == "--activity") target = args[++i];
                else if (args[i] == "--help") { Console.WriteLine("AndroidHost [--settings phone.json] [--activity Name | addiag:… | adquote:…]\n" + Help); return 0; }
                else target = args[i];
            }
            var host = Host.Boot(PhoneSettings.Load(settingsPath));
            var output = Console.Out;
            Phone.Out = line => { lock (output) output.WriteLine(line); };
            host.Launch(target);
            string screen = host.Screen();
            Phone.Out("[screen] " + screen);

            string line;
            while (Phone.Current != null && (line = Console.ReadLine()) != null)
            {
                var words = Split(line);
                if (words.Count == 0) continue;
                if (words[0] == "quit") break;
                try
                {
                    Run(host, words);
                }
                catch (Exception e)
                {
                    Phone.Out("[error] " + (e.InnerException ?? e).Message);
                }
                if (words[0] != "screen" && host.Screen() != screen)
                    Phone.Out("[screen] " + (screen = host.Screen()));
            }
            return 0;
        }

        static void Run(Host host, List<string> w)
        {
            string Arg(int i) => i < w.Count ? w[i] : throw new ArgumentException("missing argument: " + Help);
            switch (w[0])
            {
                case "tap": host.Tap(Arg(1)); break;
                case "type": host.Type(Arg(1), string.Join(" ", w.Skip(2))); break;
                case "enter": host.Enter(Arg(1)); break;
                case "press": host.Press(string.Join(" ", w.Skip(1))); break;
                case "back": host.Back(); break;
                case "nav": host.Navigate(Arg(1)); break;
                case "call":
                    var result = host.Call(Arg(1), w.Skip(2).ToArray());
                    Phone.Out("[return] " + (result is bool b ? (b ? "true" : "false") : result ?? "(void)"));
                    host.Settle();
                    break;
                case "network": host.Network(Arg(1) == "on"); break;
                case "bluetooth": host.Bluetooth(Arg(1) == "on"); break;
                case "camera": Phone.CameraImage = Arg(1) == "none" ? null : Host.ReadPgm(Arg(1)); break;
                case "auth": host.Auth(Arg(1), Arg(2)); host.Settle(); break;
                case "screen": Phone.Out("[screen] " + host.Screen()); break;
                case "wait": Thread.Sleep(int.Parse(Arg(1))); host.Settle(0); break;
                default: throw new ArgumentException("unknown command " + w[0] + "\n" + Help);
            }
        }

        /// <summary>Splits a command line into words; "double quotes" keep spaces.</summary>
        static List<string> Split(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line)
            {
                if (c == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(c) && !quoted) { if (any) words.Add(word.ToString()); word.Clear(); any = false; }
                else { word.Append(c); any = true; }
            }
            if (any) words.Add(word.ToString());
            return words;
        }
    }
}
