/*
 * Links a requesting user to a destination user under one match id, with an integer status.
 */
namespace mitch.DTO.User
{
    public class MatchDTO
    {

        public long id_match { get; set; }
        public long id_user_request { get; set; }
        public long id_user_dest { get; set; }
        public int status { get; set; }

        public MatchDTO()
        {
        }
    }
}
