// Stand-in for Android.Net on the stand-in device: the connectivity manager reports the device's
// one network state (StandInDevice.Network).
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
}
