// Stand-in for Android.Content on the stand-in device: the app's context (its folders, file-backed
// shared preferences, system services, resources), intents and the activities they start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.StandIn;
using Newtonsoft.Json;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    [Flags]
    public enum ActivityFlags { ClearWhenTaskReset = 0x80000, NewTask = 0x10000000 }

    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string AppOpsService = "appops";
        public const string WindowService = "window";
        public const string TelephonyService = "phone";

        public virtual Context ApplicationContext => Android.App.Application.Context;

        /// <summary>
        /// This stub returns a fixed name. On Android this is the package name of the installed
        /// app.
        /// </summary>
        public virtual string PackageName => "com.alnedor.app";

        /// <summary>The app as installed on the device (the user id it runs under).</summary>
        public virtual PM.ApplicationInfo ApplicationInfo => new PM.ApplicationInfo();

        public virtual Res.Resources Resources => new Res.Resources();

        public virtual Java.IO.File FilesDir => Folder(StandInDevice.DataFolder);

        public virtual Java.IO.File CacheDir => Folder(Path.Combine(StandInDevice.DataFolder, "cache"));

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService: return new Android.Net.ConnectivityManager();
                case AppOpsService: return new Android.App.AppOpsManager();
                case WindowService: return new Android.Views.WindowManager();
                case TelephonyService: return new Android.Telephony.TelephonyManager();
                default: return null;
            }
        }

        /// <summary>The device opens what the intent names (a viewer, a player, a settings screen) and records it.</summary>
        public virtual void StartActivity(Intent intent) => StandInDevice.StartActivity(intent);

        static Java.IO.File Folder(string path)
        {
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public string Action { get; private set; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public IList<string> Categories { get; } = new List<string>();
        public IDictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; Type = null; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, int value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { Extras[name] = value; return this; }

        public override string ToString() => string.Join(" ", new[] { Action, Data?.ToString(), Type }.Where(s => s != null)
            .Concat(Extras.Select(e => e.Key + "=" + (e.Value is string[] values ? string.Join(",", values) : e.Value))));
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }

        public int Which { get; }
    }

    public interface ISharedPreferences
    {
        bool Contains(string key);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }

    /// <summary>One JSON file of strings per name, in the app's data folder under shared_prefs.</summary>
    internal class SharedPreferences : ISharedPreferences
    {
        private static readonly object gate = new object();
        private readonly string path;

        public SharedPreferences(string name)
        {
            path = Path.Combine(StandInDevice.DataFolder, "shared_prefs", name + ".json");
        }

        internal Dictionary<string, string> Read()
        {
            lock (gate)
                return File.Exists(path)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
        }

        internal void Write(Dictionary<string, string> values)
        {
            lock (gate)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, JsonConvert.SerializeObject(values));
            }
        }

        public bool Contains(string key) => Read().ContainsKey(key);

        public string GetString(string key, string defValue) => Read().TryGetValue(key, out var v) ? v : defValue;

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private class Editor : ISharedPreferencesEditor
        {
            private readonly SharedPreferences prefs;
            private readonly List<Action<Dictionary<string, string>>> changes = new List<Action<Dictionary<string, string>>>();

            public Editor(SharedPreferences prefs) { this.prefs = prefs; }

            /// <summary>
            /// This stub stores a null value as a key holding null, so Contains still returns true.
            /// Android treats putting null as removing the key.
            /// </summary>
            public ISharedPreferencesEditor PutString(string key, string value) { changes.Add(d => d[key] = value); return this; }
            public ISharedPreferencesEditor Remove(string key) { changes.Add(d => d.Remove(key)); return this; }
            /// <summary>
            /// This stub applies changes in the order they were called, so a Clear after a
            /// PutString drops the put. Android always applies Clear first, whatever the order.
            /// </summary>
            public ISharedPreferencesEditor Clear() { changes.Add(d => d.Clear()); return this; }

            public bool Commit()
            {
                lock (gate)
                {
                    var values = prefs.Read();
                    foreach (var change in changes)
                        change(values);
                    prefs.Write(values);
                }
                // This stub always returns true, and a failed write throws. Android's Commit
                // returns false when the write fails.
                return true;
            }

            /// <summary>
            /// This stub writes the file at once, on the calling thread. Android's Apply changes
            /// memory at once and writes the file in the background.
            /// </summary>
            public void Apply() => Commit();
        }
    }
}

namespace Android.Content.PM
{
    public class ApplicationInfo : Java.Lang.Object
    {
        /// <summary>The Linux user id the device gave the app when it was installed.</summary>
        public int Uid => 10123;
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics();
    }
}
