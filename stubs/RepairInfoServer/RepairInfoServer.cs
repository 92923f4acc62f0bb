// Stand-in for the repair-info (device activation) server that PinAuthActivity talks to. It is a
// licence server: it listens on this machine only and refuses every device, 403 with a JSON
// description to a registration and 401 to a token check.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace RepairInfo
{
    public sealed class RepairInfoServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();

        /// <summary>The port of REPAIR_INFO_HOST in the app's environment.js.</summary>
        public static int PortFromEnvironment(string environmentJs)
        {
            var line = File.ReadAllLines(environmentJs).First(l => l.StartsWith("var REPAIR_INFO_HOST"));
            return new Uri(line.Split('\'')[1]).Port;
        }

        public RepairInfoServer(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "repair-info" }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                var request = context.Request;
                var response = context.Response;
                string path = request.Url.AbsolutePath;
                Console.WriteLine("[repair-info] " + request.HttpMethod + " " + path);
                if (request.HttpMethod == "POST" && path.EndsWith("/register"))
                {
                    response.StatusCode = 403;
                    response.ContentType = "application/json";
                    var body = Encoding.UTF8.GetBytes("{\"status\":403,\"description\":\"This device cannot be activated: the activation service refuses all devices.\"}");
                    response.OutputStream.Write(body, 0, body.Length);
                }
                else if (path.Contains("/auth-check"))
                    response.StatusCode = 401;
                else
                    response.StatusCode = 404;
                response.Close();
            }
        }

        public void Dispose() => listener.Close();

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : PortFromEnvironment(Path.Combine(AppContext.BaseDirectory, "environment.js"));
            using var server = new RepairInfoServer(port);
            Console.WriteLine("[repair-info] listening on 127.0.0.1:" + port + "; refusing every device. Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
