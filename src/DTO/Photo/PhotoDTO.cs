/*
 * Describes one photo by id, owner user id, file path and creation time, as listed in
 * UserDTO.photos.
 */
using System;

namespace mitch.DTO.Photo
{
    public class PhotoDTO
    {

        public long? id { get; set; }
        public long? id_user { get; set; }
        public string path { get; set; }
        public DateTime? created_date { get; set; }

        public PhotoDTO()
        {
        }
    }
}
