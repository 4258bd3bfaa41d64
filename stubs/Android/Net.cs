// Stand-in for Android.Net on the stand-in device: the connectivity manager reports the device's
// one network state (StandInDevice.Network); Uri holds a uri's text.
using Android.StandIn;

namespace Android.Net
{
    public enum ConnectivityType { Mobile = 0, Wifi = 1 }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo =>
            StandInDevice.Network == NetworkKind.None
                ? null
                : new NetworkInfo(StandInDevice.Network == NetworkKind.Wifi ? ConnectivityType.Wifi : ConnectivityType.Mobile);
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public NetworkInfo(ConnectivityType type) { Type = type; }

        public bool IsConnected => true;

        public ConnectivityType Type { get; }
    }

    public sealed class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        /// <summary>What comes before the first ':' ("http", "file", "package"); none for a bare path.</summary>
        public string Scheme
        {
            get
            {
                int colon = text.IndexOf(':'), slash = text.IndexOf('/');
                return colon > 0 && (slash < 0 || colon < slash) ? text.Substring(0, colon) : null;
            }
        }

        public override string ToString() => text;
    }
}
