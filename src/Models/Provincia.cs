/*
 * Entity for a province that users reference through two separate foreign keys,
 * IdProvinciaResidenza and IdProvinciaSede, each with its own inverse collection created empty by
 * the constructor.
 */
using System.Collections.Generic;

namespace Mitch.Models
{
    public class Provincia
    {
        public Provincia()
        {
            UserIdProvinciaResidenzaNavigation = new HashSet<User>();
            UserIdProvinciaSedeNavigation = new HashSet<User>();
        }

        public long Id { get; set; }
        public string Nome { get; set; }

        public virtual ICollection<User> UserIdProvinciaResidenzaNavigation { get; set; }
        public virtual ICollection<User> UserIdProvinciaSedeNavigation { get; set; }
    }
}
