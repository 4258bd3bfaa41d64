/*
 * Stores one announcement row; IsUnread and the menu label are derived from Read and marked
 * Ignore, so only Read is saved. Read false gives "Mark as Read", true gives "Mark as Unread".
 */
using System;
using SQLite;

namespace AlneDor.Model
{
    
    public class Announcements : BaseModel
    {
        public int MessageId { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public bool Read { get; set; }        
        [Ignore]
        public bool IsUnread => !Read;
        public bool Deleted { get; set; }
        public bool NotificationTriggerOnly { get; set; }
        public DateTime? SentDateUTC { get; set; }


        [Ignore]
        public string MarkAsReadUnread => Read == false ? "Mark as Read" : "Mark as Unread";
    }
}
