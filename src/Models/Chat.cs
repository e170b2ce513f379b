/*
 * Entity for one chat message between two users, where the nullable sender and receiver ids are
 * the foreign keys behind the two User navigations.
 */
using System;

namespace Mitch.Models
{
    public class Chat
    {
        public long Id { get; set; }
        public long? IdSender { get; set; }
        public long? IdReceiver { get; set; }
        public string Message { get; set; }
        public DateTime? CreateDate { get; set; }
        /// <summary>
        /// The tests read 1 here for a message its receiver has read, and no number while it is
        /// unread.
        /// </summary>
        public byte? IsMessageRead { get; set; }

        public virtual User IdReceiverNavigation { get; set; }
        public virtual User IdSenderNavigation { get; set; }
    }
}
