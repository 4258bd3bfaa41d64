/*
 * Declares device identity and environment details, asynchronous device registration, and platform
 * queries for ADAL parameters, orientation and density.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System.Threading.Tasks;
using AlneDor.Model;

namespace AlneDor
{
    public interface IDeviceService
    {
        string DeviceId { get; }
        string DeviceModelName { get; }
        string OperatingSystemName { get; }
        string OperatingSystemVersionNbr { get; }
        string DeviceEnvironment { get; }
        UserDevice DeviceInfo { get; }

        Task RegisterDevice();

        IPlatformParameters GetPlatformParameters();

        DeviceOrientations GetOrientation();

        int GetDensity();
    }

    /// <summary>
    /// Values returned by GetOrientation; Undefined covers neither landscape nor portrait.
    /// </summary>
    public enum DeviceOrientations
    {
        Undefined,
        Landscape,
        Portrait
    }
}
