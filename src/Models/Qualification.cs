/*
 * Entity for a qualification entry with type, description and optional start and end dates, tied
 * to a user through the nullable IdUser and its navigation.
 */
using System;

namespace Mitch.Models
{
    public class Qualification
    {
        public long Id { get; set; }
        public long? IdUser { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? EditDate { get; set; }
        public DateTime? CreateDate { get; set; }

        public virtual User IdUserNavigation { get; set; }
    }
}
