/*
 * Holds a public key's exponent and modulus as strings, with the time it was last updated.
 */
using System;
namespace AlneDor.Model
{
    public class PublicEncryptionKey
    {
        public string Exponent { get; set; }
        public string Modulus { get; set; }
        public DateTime LastUpdated { get; set; }
    }
}
