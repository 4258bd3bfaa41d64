// Stand-in for Android.Content on the stand-in device: the app's context, its file-backed
// shared preferences and its system services.
using System;
using System.Collections.Generic;
using System.IO;
using Android.StandIn;
using Newtonsoft.Json;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual string PackageName => "com.alnedor.app";

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService: return new Android.Net.ConnectivityManager();
                default: return null;
            }
        }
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

            public ISharedPreferencesEditor PutString(string key, string value) { changes.Add(d => d[key] = value); return this; }
            public ISharedPreferencesEditor Remove(string key) { changes.Add(d => d.Remove(key)); return this; }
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
                return true;
            }

            public void Apply() => Commit();
        }
    }
}
