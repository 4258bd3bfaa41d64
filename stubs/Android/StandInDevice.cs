// Stand-in for the Android device: the settings that a person (or the host program, or a test)
// sets on the device, what its screen shows (pages, dialogs, started activities), the app's main
// (UI) thread and the activity's life. Android isn't on these machines; the other stand-ins read these.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Android.StandIn
{
    public enum NetworkKind { None, Wifi, Mobile }

    public static class StandInDevice
    {
        /// <summary>The app's private data folder (Context.FilesDir).</summary>
        public static string DataFolder { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "alnedor-device");

        /// <summary>The device's one network state.</summary>
        public static NetworkKind Network { get; set; } = NetworkKind.Wifi;

        /// <summary>The display's rotation from its natural (portrait) orientation, in quarter turns: 0 to 3.</summary>
        public static int Rotation { get; set; }

        /// <summary>Screen density, pixels per dp: 1 mdpi, 1.5 hdpi, 2 xhdpi, 3 xxhdpi, 4 xxxhdpi.</summary>
        public static float Density { get; set; } = 2f;

        /// <summary>Whether the device's settings allow the app's notifications.</summary>
        public static bool NotificationsAllowed { get; set; } = true;

        /// <summary>The account the person at the device signs in with; null: the person cancels the sign-in.</summary>
        public static string SignInUserName { get; set; }
        public static string SignInPassword { get; set; }

        /// <summary>What the device shows (pages, dialogs, intents), one line each.</summary>
        public static event Action<string> Shown;

        public static void Show(string what) => Shown?.Invoke(what);

        static readonly List<ShownDialog> dialogs = new List<ShownDialog>();
        static readonly List<Intent> intents = new List<Intent>();

        /// <summary>The dialogs open on the screen, oldest first.</summary>
        public static IReadOnlyList<ShownDialog> OpenDialogs { get { lock (dialogs) return dialogs.ToArray(); } }

        /// <summary>Every intent the app has started (the device opened what each names), oldest first.</summary>
        public static IReadOnlyList<Intent> StartedIntents { get { lock (intents) return intents.ToArray(); } }

        internal static void Open(ShownDialog dialog)
        {
            lock (dialogs) dialogs.Add(dialog);
            Show("dialog " + dialog);
        }

        internal static void Close(ShownDialog dialog)
        {
            lock (dialogs)
                if (!dialogs.Remove(dialog))
                    return;
            Show("dialog closed: " + (dialog.Title ?? dialog.Message));
        }

        internal static void StartActivity(Intent intent)
        {
            lock (intents) intents.Add(intent);
            Show("intent " + intent);
        }

        // The main thread runs what is posted to it, one at a time, in order; awaits on it resume on it.
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static readonly Thread mainThread = StartMainThread();

        public static bool IsMainThread => Thread.CurrentThread == mainThread;

        public static void Post(Action action) => queue.Add(action);

        /// <summary>Runs the action on the main thread and waits for it.</summary>
        public static void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        public static T Invoke<T>(Func<T> func) => IsMainThread ? func() : Run(func).GetAwaiter().GetResult();

        /// <summary>Waits until the condition, read on the main thread, holds; false after the time-out (also when the main thread is stuck).</summary>
        public static bool WaitUntil(Func<bool> condition, int timeoutMilliseconds = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            while (true)
            {
                var check = IsMainThread ? Task.FromResult(condition()) : Run(condition);
                var left = end - DateTime.UtcNow;
                if (left < TimeSpan.Zero || !check.Wait(left))
                    return false;
                if (check.Result)
                    return true;
                Thread.Sleep(20);
            }
        }

        static Task<T> Run<T>(Func<T> func)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }

        static Thread StartMainThread()
        {
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
                foreach (var action in queue.GetConsumingEnumerable())
                {
                    try { action(); }
                    catch (Exception e) { Show("app crashed on the main thread: " + e); }
                }
            }) { IsBackground = true, Name = "main" };
            thread.Start();
            return thread;
        }

        class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => StandInDevice.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }

        static Activity current;
        static bool inForeground;

        /// <summary>Launches an activity as the launcher does (OnCreate, OnStart, OnResume), finishing the one running.</summary>
        public static T Launch<T>(Func<T> create) where T : Activity => Invoke(() =>
        {
            Finish();
            var activity = create();
            Show("launch " + activity.GetType().Name);
            current = activity;
            activity.Create();
            inForeground = true;
            return activity;
        });

        /// <summary>The person leaves the app (Home): OnPause, OnStop.</summary>
        public static void Background() => Invoke(() =>
        {
            if (current != null && inForeground)
                current.Leave();
            inForeground = false;
        });

        /// <summary>The person returns to the app: OnRestart, OnStart, OnResume.</summary>
        public static void Foreground() => Invoke(() =>
        {
            if (current != null && !inForeground)
                current.Return();
            inForeground = true;
        });

        /// <summary>The running activity ends: OnPause and OnStop if it is in the foreground, then OnDestroy; its dialogs go with it.</summary>
        public static void Finish() => Invoke(() =>
        {
            if (current == null)
                return;
            Background();
            current.Destroy();
            current = null;
            lock (dialogs) dialogs.Clear();
        });
    }

    /// <summary>A dialog on the device's screen; the person at the device answers it with Choose.</summary>
    public sealed class ShownDialog
    {
        readonly Action<string> answer;

        internal ShownDialog(string title, string message, IEnumerable<string> buttons, Action<string> answer)
        {
            Title = title;
            Message = message;
            Buttons = buttons.ToArray();
            this.answer = answer;
        }

        public string Title { get; }
        public string Message { get; }
        public IReadOnlyList<string> Buttons { get; }

        /// <summary>Taps the button with this text, on the main thread as a person's tap is.</summary>
        public void Choose(string button)
        {
            if (!Buttons.Contains(button))
                throw new ArgumentException($"The dialog {this} has no button \"{button}\".");
            StandInDevice.Invoke(() => answer(button));
        }

        public override string ToString() => (Title == null ? "" : $"\"{Title}\" ") + $"{Message} [{string.Join(" | ", Buttons)}]";
    }
}
