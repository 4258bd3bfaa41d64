// Stand-in for the app's content servers and ADFS sign-in server, which can't be had here:
// the command-line start of StandInServer. Port from --port N or ALNEDOR_SERVER_PORT (default 5080),
// data folder from --data DIR (default: the "data" folder beside the assembly).
using System;
using System.Threading;

namespace AlneDor.StandInServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.TryParse(Environment.GetEnvironmentVariable("ALNEDOR_SERVER_PORT"), out var p) ? p : 5080;
            string data = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--data") data = args[++i];
            }

            using var server = StandInServer.Start(port, data);
            server.Log = Console.WriteLine;
            Console.WriteLine($"AlneDor stand-in server on {server.BaseUrl}");

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
        }
    }
}
