/*
 * Enumerates four SHA hash algorithm choices, from SHA1 up to SHA512.
 */
namespace AlneDor.Model
{
    public enum Algorith
    {
        SHA1, SHA256, SHA384, SHA512
    }
}
