// Stand-in for Microsoft.AppCenter (AppCenter, Analytics, Crashes, Push), which no registry
// serves: a plain analytics, crash-report and push service on the stand-in device. Events and
// errors are written to the app's data folder; a crash of an earlier run waits there until the
// app's confirmation handler answers; the device delivers push notifications through Push.Deliver.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.StandIn;
using Newtonsoft.Json;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static bool Configured { get; private set; }

        internal static string Folder => Path.Combine(StandInDevice.DataFolder, "appcenter");

        internal static void Append(string file, object entry)
        {
            Directory.CreateDirectory(Folder);
            File.AppendAllText(Path.Combine(Folder, file), JsonConvert.SerializeObject(entry) + Environment.NewLine);
        }

        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
            if (services.Contains(typeof(Crashes.Crashes)))
                Crashes.Crashes.Started();
        }

        public static Task<Guid?> GetInstallIdAsync()
        {
            var path = Path.Combine(Folder, "installid");
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllText(path, Guid.NewGuid().ToString());
            }
            return Task.FromResult<Guid?>(Guid.Parse(File.ReadAllText(path)));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
            => AppCenter.Append("events.log", new { name, properties });
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public enum UserConfirmation { DontSend, Send, AlwaysSend }

    public delegate bool ShouldAwaitUserConfirmationCallback();

    public class Crashes
    {
        public static ShouldAwaitUserConfirmationCallback ShouldAwaitUserConfirmation { get; set; }

        static string Pending => Path.Combine(AppCenter.Folder, "crashes");
        static string AlwaysSendFlag => Path.Combine(AppCenter.Folder, "alwayssend");

        static Crashes()
        {
            // An unhandled exception is kept as a crash report for the next start.
            AppDomain.CurrentDomain.UnhandledException += (s, e) => Record(e.ExceptionObject.ToString());
        }

        /// <summary>Keeps a crash report until the app's next start.</summary>
        public static void Record(string report)
        {
            Directory.CreateDirectory(Pending);
            File.WriteAllText(Path.Combine(Pending, Guid.NewGuid() + ".txt"), report);
        }

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
            => AppCenter.Append("errors.log", new { error = exception.ToString(), properties });

        internal static void Started()
        {
            if (!Directory.Exists(Pending) || !Directory.EnumerateFiles(Pending).Any())
                return;
            if (File.Exists(AlwaysSendFlag) || ShouldAwaitUserConfirmation == null || !ShouldAwaitUserConfirmation())
                NotifyUserConfirmation(UserConfirmation.Send);
        }

        /// <summary>Sends (to errors.log) or discards the waiting crash reports.</summary>
        public static void NotifyUserConfirmation(UserConfirmation confirmation)
        {
            if (confirmation == UserConfirmation.AlwaysSend)
                File.WriteAllText(AlwaysSendFlag, "1");
            if (!Directory.Exists(Pending))
                return;
            foreach (var report in Directory.GetFiles(Pending))
            {
                if (confirmation != UserConfirmation.DontSend)
                    AppCenter.Append("crashes.log", new { crash = File.ReadAllText(report) });
                File.Delete(report);
            }
        }
    }
}

namespace Microsoft.AppCenter.Push
{
    public class PushNotificationReceivedEventArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public IDictionary<string, string> CustomData { get; set; }
    }

    public class Push
    {
        public static event EventHandler<PushNotificationReceivedEventArgs> PushNotificationReceived;

        /// <summary>The device hands a notification to the app (as a tap on it when Title and Message are empty).</summary>
        public static void Deliver(PushNotificationReceivedEventArgs notification)
            => PushNotificationReceived?.Invoke(null, notification);
    }
}
