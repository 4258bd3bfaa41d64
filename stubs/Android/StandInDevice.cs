// Stand-in for the Android device: the settings that a person (or the host program, or a test)
// sets on the device. Android isn't on these machines; the other stand-ins read these.
using System;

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

        /// <summary>The account the person at the device signs in with; null: the person cancels the sign-in.</summary>
        public static string SignInUserName { get; set; }
        public static string SignInPassword { get; set; }

        /// <summary>What the device shows (pages, dialogs, intents), one line each.</summary>
        public static event Action<string> Shown;

        public static void Show(string what) => Shown?.Invoke(what);
    }
}
