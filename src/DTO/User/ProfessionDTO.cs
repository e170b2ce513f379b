/*
 * Profession option for clients, carrying an id and a description.
 */
namespace Mitch.DTO.User
{
    public class ProfessionDTO
    {
        public long id { get; set; }
        public string description { get; set; }        
    }
}
