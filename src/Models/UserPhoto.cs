/*
 * Entity for a stored user photo: a path and an image type code, tied to a user by the nullable
 * IdUser.
 */
using System;

namespace Mitch.Models
{
    public class UserPhoto
    {
        public long Id { get; set; }
        public long? IdUser { get; set; }
        public string Path { get; set; }
        public string CodeTypeImg { get; set; }
        public DateTime? EditDate { get; set; }
        public DateTime? CreateDate { get; set; }

        public virtual User IdUserNavigation { get; set; }
    }
}
