/*
 * Describes the device running the app: device and operating-system ids, model, maker, device
 * type, operating system name and version, phone number, app version, environment and a Concept
 * value. Every field is a plain string.
 */
namespace AlneDor.Model
{
    public class UserDevice
    {
        public string DeviceId { get; set; }

        public string DeviceModelName { get; set; }

        public string OperatingSystemName { get; set; }

        public string OperatingSystemVersionNbr { get; set; }

        public string TelephoneNbrCd { get; set; }

        public string DeviceTypeName { get; set; }

        public string DeviceManufactureName { get; set; }

        public string OperatingSystemDeviceId { get; set; }

        public string AppVersion { get; set; }

        public string DeviceEnvironment { get; set; }

        public string Concept { get; set; }
    }
}
