/*
 * Exposes the current connection kind as a nullable Connection value.
 */
namespace AlneDor.Services
{
    public interface IConnectivity
    {
        Connection? ConnectionType { get; }
    }
}
