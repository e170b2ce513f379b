/*
 * Qualification data for clients, with its owner's id, type and description.
 */
namespace Mitch.DTO.User
{
    public class QualificationDTO
    {
        public long id { get; set; }
        public long id_user { get; set; }
        public string type { get; set; }
        public string description { get; set; }
        
    }
}
