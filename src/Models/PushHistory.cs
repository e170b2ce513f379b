/*
 * Entity recording a push entry; IdAdmin links to a User through IdAdminNavigation, while IdDest
 * is a bare id without navigation.
 */
using System;

namespace Mitch.Models
{
    public class PushHistory
    {
        public long Id { get; set; }
        public long? IdAdmin { get; set; }
        public long? IdDest { get; set; }
        public string Description { get; set; }
        public DateTime? EditDate { get; set; }
        public DateTime? CreateDate { get; set; }

        public virtual User IdAdminNavigation { get; set; }
    }
}
