/*
 * Declares cryptographic helpers: salted hashing and verification, string encryption with the
 * service's own key or a caller-supplied key, and storage of a public encryption key.
 */
using ConnectedCustomer.Model;
using System.Collections.Generic;
using AlneDor.Model;

namespace AlneDor
{
    public interface ISecurityService
    {
        string ComputeHash(string plainText, Algorith hashAlgorithm, byte[] saltBytes);

        bool VerifyHash(string plainText, Algorith hashAlgorithm, string hashValue);

        string Encrypt(string value);

        string Decrypt(string value);

        string Encrypt(string value, byte[] key);

        string Decrypt(string value, byte[] key);

        void SaveEncryptionKey(PublicEncryptionKey publicKey);

        PublicEncryptionKey GetEncryptionKey();

        /// <summary>
        /// Builds a header dictionary from a device id and target Azure subscription.
        /// </summary>
        Dictionary<string, string> CreateHeaders(string deviceId, AzureSubscription subscription);
    }
}
