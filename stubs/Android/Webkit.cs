// Stand-in for Android.Webkit on the stand-in device: a web view records and shows what it is told
// to load (it fetches and draws nothing), and the cookie store of the device's web views.
using Android.Content;
using Android.StandIn;

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        public WebView(Context context) { }

        public WebSettings Settings { get; } = new WebSettings();

        /// <summary>The address last loaded.</summary>
        public string Url { get; private set; }

        public void LoadUrl(string url)
        {
            Url = url;
            StandInDevice.Show("web view loads " + url);
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            Url = baseUrl;
            StandInDevice.Show($"web view shows {mimeType} ({data?.Length ?? 0} characters)");
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
    }

    /// <summary>The web views' cookies. The stand-in's web views fetch nothing, so none are ever set.</summary>
    public sealed class CookieManager : Java.Lang.Object
    {
        public static CookieManager Instance { get; } = new CookieManager();

        public void RemoveAllCookie() { }
    }

    /// <summary>Writes the cookie store to storage; the stand-in's store is always empty.</summary>
    public sealed class CookieSyncManager : Java.Lang.Object
    {
        public static CookieSyncManager Instance { get; private set; }

        public static CookieSyncManager CreateInstance(Context context) => Instance ?? (Instance = new CookieSyncManager());

        public void Sync() { }
    }
}
