// Stand-in for Plugin.DeviceOrientation (no registry serves it): the orientation follows the
// stand-in device's display rotation.
using Android.StandIn;

namespace Plugin.DeviceOrientation.Abstractions
{
    public enum DeviceOrientations { Undefined, Landscape, Portrait, LandscapeFlipped, PortraitFlipped }

    public interface IDeviceOrientation
    {
        DeviceOrientations CurrentOrientation { get; }
    }
}

namespace Plugin.DeviceOrientation
{
    using Plugin.DeviceOrientation.Abstractions;

    public static class CrossDeviceOrientation
    {
        public static IDeviceOrientation Current { get; } = new DeviceOrientationImplementation();

        private class DeviceOrientationImplementation : IDeviceOrientation
        {
            public DeviceOrientations CurrentOrientation
            {
                get
                {
                    switch (StandInDevice.Rotation % 4)
                    {
                        case 1: return DeviceOrientations.Landscape;
                        case 2: return DeviceOrientations.PortraitFlipped;
                        case 3: return DeviceOrientations.LandscapeFlipped;
                        default: return DeviceOrientations.Portrait;
                    }
                }
            }
        }
    }
}
