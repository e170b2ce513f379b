/*
 * Push message payload with nullable receiver and sender ids and creation time.
 */
using System;

namespace Mitch.DTO
{
    public class PushDTO
    {
        public long id { get; set; }
        public long? id_to_send { get; set; }
        public long? id_from { get; set; }
        public string message { get; set; }
        public DateTime? create_date { get; set; }
    }
}
