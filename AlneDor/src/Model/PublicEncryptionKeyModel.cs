/*
 * Database-row form of the same key fields, adding an integer primary key Id that is not
 * auto-incremented.
 */
using System;
using SQLite;
namespace AlneDor.Model
{
    public class PublicEncryptionKeyModel
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string Exponent { get; set; }
        public string Modulus { get; set; }
        public DateTime LastUpdated { get; set; }
    }
}
