/*
 * Entity for one banner row: an image URL, an optional priority, and creation and edit timestamps.
 */
using System;

namespace Mitch.Models
{
    public class Banner
    {
        public long Id { get; set; }
        public string Url { get; set; }
        public sbyte? Priority { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? EditDate { get; set; }
    }
}
