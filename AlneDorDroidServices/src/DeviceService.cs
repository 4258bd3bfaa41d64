/*
 * Gathers Android device facts for the shared code. These are a persistent app-generated id, build
 * model and OS values, screen orientation and density, the line-1 phone number, and ADAL platform
 * parameters. DeviceInfo bundles the id, build values, assembly version and a fixed environment
 * name into one UserDevice.
 */
using System;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Telephony;
using Android.Util;
using Android.Views;
using Java.Lang;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using AlneDor.Droid.Services;
using AlneDor.Model;
using AlneDor.Services;
using Xamarin.Forms;

[assembly: Dependency(typeof(DeviceService))]
namespace AlneDor.Droid.Services
{
    public class DeviceService : IDeviceService
    {
        private string _deviceId;
        public string DeviceId {
            get
            {
                // The id is read from the "ga" preferences only once per instance and then cached.
                // A missing value is created as a new GUID and stored, so the same id survives
                // restarts and is returned with a D- prefix.
                if (string.IsNullOrEmpty(_deviceId))
                {
                    ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("ga",FileCreationMode.Private);
                    string id = prefs.GetString("ga_id", "");
                    if (string.IsNullOrEmpty(id))
                    {
                        ISharedPreferencesEditor editor = prefs.Edit();
                        id = Guid.NewGuid().ToString();
                        editor.PutString("ga_id", id);
                        // Commit writes synchronously, so the id is stored before it is returned.
                        editor.Commit();
                    }
                    _deviceId = string.Format("D-{0}", id);
                }
                return _deviceId;
            }
        }


        public string DeviceModelName { get { return Build.Model; } }

        /// <summary>
        /// Codename is the build's development codename, which on release builds is "REL" rather
        /// than a version name.
        /// </summary>
        public string OperatingSystemName { get { return Build.VERSION.Codename; } }

        public string OperatingSystemVersionNbr { get { return Build.VERSION.Release; } }

        /// <summary>
        /// On Android callers get NotSupportedException at once; no task is returned.
        /// </summary>
        public Task RegisterDevice()
        {
            throw new System.NotSupportedException();
        }

        public DeviceOrientations GetOrientation()
        {
            var windowManager = Android.App.Application.Context.GetSystemService(Context.WindowService).JavaCast<Android.Views.IWindowManager>();
			var rotation = windowManager.DefaultDisplay.Rotation;

			// Only 90 and 270 degree rotations count as landscape, and 0 and 180 give Portrait.
			// Rotation is measured from the device's natural orientation.
			bool isLandscape = rotation == SurfaceOrientation.Rotation90 || rotation == SurfaceOrientation.Rotation270;

			if (!isLandscape)
				return DeviceOrientations.Portrait;
			else
            return DeviceOrientations.Landscape;
        }
        public IPlatformParameters GetPlatformParameters() {
            // Ties ADAL's sign-in UI to the current Forms activity.
            return new PlatformParameters((Android.App.Activity)Forms.Context);
        }

        public int GetDensity()
        {
            Android.Util.DisplayMetrics displayMetrics = Forms.Context.Resources.DisplayMetrics;
            // The cast truncates, so a density of 2.625 returns 2 and 0.75 returns 0.
            return (int)displayMetrics.Density;
        }

        public string TelephoneNumber
        {
            get
            {
               TelephonyManager telephonyManager = (TelephonyManager)Android.App.Application.Context.GetSystemService(Context.TelephonyService);
                // Line1Number may be null or empty, depending on the SIM and carrier.
                return telephonyManager.Line1Number;

            }

        }
        /// <summary>
        /// Fixed value, which is copied into DeviceInfo.
        /// </summary>
        public string DeviceEnvironment { get { return "Staging"; } }

        public UserDevice DeviceInfo 
        {
            get {
                // A new object is built on each read, so the build values and version are read
                // again each time; the id comes from the cached DeviceId.
                return new UserDevice
                {
                    DeviceId = DeviceId,
                    DeviceModelName = DeviceModelName,
                    OperatingSystemName = OperatingSystemName,
                    OperatingSystemVersionNbr = OperatingSystemVersionNbr,
                    DeviceTypeName = "Android",
                    DeviceManufactureName = Build.Manufacturer,
                    OperatingSystemDeviceId = Build.Id,
                    AppVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                    DeviceEnvironment = this.DeviceEnvironment,

                };
                }
        }
        
        
        
    }
}
