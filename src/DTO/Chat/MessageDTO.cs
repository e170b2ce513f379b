/*
 * Carries one chat message between a sender and a receiver user id. The date and read flag are
 * nullable, and rowversion travels as raw bytes.
 */
using System;
namespace mitch.DTO.Chat
{
    public class MessageDTO
    {
        public long id { get; set; }
        public long id_user_sender { get; set; }
        public long id_user_receiver { get; set; }
        public string message { get; set; }
        public DateTime? date { get; set; }
        public byte? is_message_read { get; set; }
        public byte[] rowversion { get; set; } 

        public MessageDTO()
        {
        }
    }
}
