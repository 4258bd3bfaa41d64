// The start of the app on these machines: it does Android's part and no more. It sets up the
// stand-in device (data folder from --data or ALNEDOR_DATA, else a folder under the temp dir),
// starts the stand-in server (port from --port or ALNEDOR_SERVER_PORT, else a free one), points
// the app at it, launches MainActivity and prints what the device shows until stopped (Ctrl+C or
// end of input). Typing a button's text answers the open dialog that has it.
using System;
using System.Linq;
using System.Threading;
using Android.StandIn;
using AlneDor.Droid;
using AlneDor.Helpers;

namespace AlneDor.Start
{
    public static class StandInHost
    {
        /// <summary>Points the app's server addresses at baseUrl, each keeping its own path and query.</summary>
        public static void PointAppAt(string baseUrl)
        {
            string At(string address) => baseUrl.TrimEnd('/') + new Uri(address).PathAndQuery;
            Constants.publicAPI = At(Constants.publicAPI);
            Constants.secureAPI = At(Constants.secureAPI);
            Constants.authority = At(Constants.authority);
            Constants.graphResourceUri = At(Constants.graphResourceUri);
            Constants.GetBlogAPI = At(Constants.GetBlogAPI);
            Constants.GetBlogDetailAPI = At(Constants.GetBlogDetailAPI);
            Constants.AnnouncementsIdAPI = At(Constants.AnnouncementsIdAPI);
            Constants.AnnouncementsDataAPI = At(Constants.AnnouncementsDataAPI);
            Constants.TipsAPIUrl = At(Constants.TipsAPIUrl);
            Constants.TipAPIStatus = At(Constants.TipAPIStatus);
        }

        /// <summary>Starts the app as the device does: its data folder, its servers, then MainActivity (OnCreate, OnStart, OnResume) on the main thread.</summary>
        public static MainActivity Launch(string dataFolder, string serverBaseUrl)
        {
            StandInDevice.DataFolder = dataFolder;
            PointAppAt(serverBaseUrl);
            return StandInDevice.Launch(() => new MainActivity());
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string Setting(string option, string variable)
            {
                int i = Array.IndexOf(args, option);
                return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(variable);
            }
            var data = Setting("--data", "ALNEDOR_DATA") ?? StandInDevice.DataFolder;
            int.TryParse(Setting("--port", "ALNEDOR_SERVER_PORT"), out var port);

            using (var server = global::AlneDor.StandInServer.StandInServer.Start(port))
            {
                Console.WriteLine($"stand-in server on {server.BaseUrl}; the device's data in {data}");
                Console.WriteLine("Type a button's text to answer a dialog; Ctrl+C or end of input stops.");
                StandInDevice.Shown += line => Console.WriteLine("[device] " + line);
                StandInHost.Launch(data, server.BaseUrl);

                var stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                new Thread(() =>
                {
                    string line;
                    while ((line = Console.ReadLine()) != null)
                        if (line.Trim().Length > 0)
                            Answer(line.Trim());
                    stop.Set();
                }) { IsBackground = true }.Start();
                stop.Wait();
                StandInDevice.Finish();
            }
        }

        static void Answer(string text)
        {
            var dialog = StandInDevice.OpenDialogs.LastOrDefault(d => d.Buttons.Contains(text, StringComparer.OrdinalIgnoreCase));
            if (dialog == null)
                Console.WriteLine($"no open dialog has a button \"{text}\"");
            else
                dialog.Choose(dialog.Buttons.First(b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
