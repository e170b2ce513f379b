/*
 * Entity keyed by the string Code that User.CodeUserType refers to; social sign-up looks up Code
 * "LBF".
 */
using System.Collections.Generic;

namespace Mitch.Models
{
    public class UserType
    {
        public UserType()
        {
            User = new HashSet<User>();
        }

        public string Code { get; set; }
        public string Description { get; set; }

        public virtual ICollection<User> User { get; set; }
    }
}
