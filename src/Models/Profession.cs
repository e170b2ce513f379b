/*
 * Entity for a profession, linked to users through two separate join entities, UserProfession and
 * UserProfessionVisible. The constructor fills both collections, so a new instance never has null
 * navigations.
 */
using System.Collections.Generic;

namespace Mitch.Models
{
    public class Profession
    {
        public Profession()
        {
            UserProfession = new HashSet<UserProfession>();
            UserProfessionVisible = new HashSet<UserProfessionVisible>();
        }

        public long Id { get; set; }
        public string Description { get; set; }

        public virtual ICollection<UserProfession> UserProfession { get; set; }
        public virtual ICollection<UserProfessionVisible> UserProfessionVisible { get; set; }
    }
}
