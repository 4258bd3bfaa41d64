/*
 * Stores one tip row under an auto-incremented ID, separate from its DataID string, with
 * notification, main and supplemental texts and a ValorIdentifier string. It also keeps a saved
 * flag, a featured flag and the last change time; SavedDateTime is nullable while
 * CreatedOrUpdatedDateTime is not.
 */
using System;
using SQLite;
using Xamarin.Forms;

namespace AlneDor.Model
{
    public class Tip
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public string DataID { get; set; }

        public string NotificationText { get; set; }

        public string MainText { get; set; }

        public string SupplementalText { get; set; }

        public string ValorIdentifier { get; set; }

        public bool Saved { get; set; }

        public DateTime? SavedDateTime { get; set; }

        public DateTime CreatedOrUpdatedDateTime { get; set; }

        public bool IsFeaturedTip { get; set; }
    }
}
