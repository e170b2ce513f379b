/*
 * Defines the user shapes exchanged by the API. UserDTO holds profile, location, match and chat
 * fields; ProvDTO holds a province id and name. ResponseUsersDTO adds a user list and a
 * StopAutosearch byte to a ResponseDTO<object>, whose base constructor sets status 200 OK. No
 * property has an initializer, so anything UserConverter leaves unset stays null or zero.
 */
using System;
using System.Collections.Generic;
using mitch.DTO.Photo;

namespace mitch.DTO.User
{
    public class ProvDTO
    {
        public long? id { get; set; }
        public string name { get; set; }

        public ProvDTO() { }

    }

    public class ResponseUsersDTO : ResponseDTO<object>
    {
        public byte? StopAutosearch { get; set; }
        public List<UserDTO> Users { get; set; }

        public ResponseUsersDTO()
        {
        }
    }

    public class UserDTO
    {
        public long id { get; set; }
        public string name { get; set; }
        public string surname { get; set; }
        public string companyname { get; set; }
        public DateTime? date { get; set; }
        public string email { get; set; }
        /// <summary>
        /// ToModel reads this only when creating a user. ToDto never fills it, so it stays null in
        /// replies built there.
        /// </summary>
        public string password { get; set; }
        public string nickname { get; set; }
        /// <summary>
        /// ToDto copies User.CodeUserType here, while ToModel takes the user type as a separate
        /// argument and ignores this field.
        /// </summary>
        public string code_user_type { get; set; }
        public string ruolo { get; set; }

        public string cityResidenza { get; set; }
        public string addressResidenza { get; set; }
        public string citySede { get; set; }
        public string addressSede { get; set; }

        public string phone { get; set; }
        public string piva { get; set; }
        public string description { get; set; }

        public List<string> profession { get; set; }
        public List<string> professionVisible { get; set; }
        public List<Mitch.DTO.User.QualificationDTO> qualifications { get; set; }

        public List<PhotoDTO> photos { get; set; }

        public ProvDTO provinceSede { get; set; }
        public ProvDTO provinceResidenza { get; set; }

        public string profile_photo_path { get; set; }

        public string temp_pass_code { get; set; }
        public long? id_match { get; set; }
        public int? status_match { get; set; }
        public long? id_request_meeting { get; set; }
        public byte? active { get; set; }

        /// <summary>
        /// Stored in User.Position as Y and X respectively.
        /// </summary>
        public double? last_latitude { get; set; }
        public double? last_longitude { get; set; }

        /// <summary>
        /// Not set by UserConverter.
        /// </summary>
        public double? distance { get; set; }
        public string onesignalid { get; set; }
        public int genderID { get; set; }
        public string authid { get; set; }

        public bool? get_all_data { get; set; }
        public int? unread_msg { get; set; }
        public DateTime? last_unread_message { get; set; }
        public DateTime? last_message_datetime { get; set; }
        public string social { get; set; }

        public UserDTO()
        {
        }

    }

}
