/*
 * Three kinds of network connection: WiFi, Mobile, or None at all.
 */
namespace AlneDor.Services
{
    public enum Connection
    {
        WiFi, Mobile, None
    }
}
