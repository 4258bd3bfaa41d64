// Stand-in for Android.OS, Android.Provider, Android.Telephony and Android.Util on the stand-in
// device: what the device is (Build), the settings screens an intent can open, its phone line and
// its display metrics (StandInDevice.Density).
using Android.StandIn;

namespace Android.OS
{
    /// <summary>An activity's saved state; the stand-in device never saves any.</summary>
    public sealed class Bundle : Java.Lang.Object { }

    public enum BuildVersionCodes { Q = 29 }

    public static class Build
    {
        public static string Manufacturer => "StandIn";
        public static string Model => "StandIn Phone";
        public static string Id => "QP1A.190711.020";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
            public static string Release => "10";
            public static string Codename => "REL";
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionAppNotificationSettings = "android.settings.APP_NOTIFICATION_SETTINGS";
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ExtraAppPackage = "android.provider.extra.APP_PACKAGE";
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        /// <summary>The stand-in device's SIM doesn't expose its number.</summary>
        public string Line1Number => null;
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density => StandInDevice.Density;
    }
}
