/*
 * Second join between users and professions, shaped like UserProfession but kept as a separate
 * entity with its own collections.
 */
using System;

namespace Mitch.Models
{
    public class UserProfessionVisible
    {
        public long Id { get; set; }
        public long? IdUser { get; set; }
        public long? IdProfession { get; set; }
        public DateTime? EditDate { get; set; }
        public DateTime? CreateDate { get; set; }

        public virtual Profession IdProfessionNavigation { get; set; }
        public virtual User IdUserNavigation { get; set; }
    }
}
