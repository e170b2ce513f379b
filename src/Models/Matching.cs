/*
 * Entity linking a requesting user to a responding user, both nullable foreign keys into User.
 */
namespace Mitch.Models
{
    public class Matching
    {
        public long Id { get; set; }
        public long? IdUserRequest { get; set; }
        public long? IdUserResponse { get; set; }

        public virtual User IdUserRequestNavigation { get; set; }
        public virtual User IdUserResponseNavigation { get; set; }
    }
}
