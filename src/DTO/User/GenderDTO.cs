/*
 * Gender option sent to clients as an id with its type text.
 */
namespace Mitch.DTO.User
{
    public class GenderDTO
    {
        public long id { get; set; }
        public string genderType { get; set; }
    }
}
