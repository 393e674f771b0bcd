// Stand-in for the game's web back end: entry point; serves until Ctrl+C or the process is killed.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            int port = 5080;
            if (!string.IsNullOrEmpty(portText) && !int.TryParse(portText, out port))
            {
                Console.Error.WriteLine("Bad port: " + portText);
                return 2;
            }
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
            using (var server = new Server(port))
            {
                server.Start();
                Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/");
                stop.WaitOne();
            }
            return 0;
        }
    }
}
