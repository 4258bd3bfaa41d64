// Stand-in for Xamarin.Essentials 1.8.1: NuGet serves it, but its netstandard build throws
// NotImplementedInReferenceAssemblyException for Preferences, SecureStorage and Connectivity, and
// its working build is Android's. This does that work on the stand-in device: preferences and
// secure storage in the app's shared preferences (files in its data folder), network access from
// the device's connectivity manager.
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static ISharedPreferences Store => Application.Context.GetSharedPreferences(Application.Context.PackageName + ".xamarinessentials", FileCreationMode.Private);

        public static bool ContainsKey(string key) => Store.Contains(key);

        public static void Set(string key, bool value) => Store.Edit().PutString(key, value.ToString()).Commit();
    }

    public static class SecureStorage
    {
        static ISharedPreferences Store => Application.Context.GetSharedPreferences(Application.Context.PackageName + ".xamarinessentials.securestorage", FileCreationMode.Private);

        public static Task<string> GetAsync(string key) => Task.FromResult(Store.GetString(key, null));

        public static Task SetAsync(string key, string value)
        {
            Store.Edit().PutString(key, value).Commit();
            return Task.CompletedTask;
        }

        public static void RemoveAll() => Store.Edit().Clear().Commit();
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess
        {
            get
            {
                var manager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
                return manager.ActiveNetworkInfo?.IsConnected == true ? NetworkAccess.Internet : NetworkAccess.None;
            }
        }
    }
}
