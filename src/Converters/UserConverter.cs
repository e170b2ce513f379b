/*
 * Converts between the User entity and UserDTO. ToModel fills a new User when the ref argument is
 * null, or updates the one passed in, and stamps the creation or edit time to match. ToDto copies
 * entity fields back and takes photos, professions, qualifications and match data from its caller.
 * Both methods keep coordinates in User.Position, with longitude as X and latitude as Y.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using mitch.DTO.User;
using Mitch.Models;
using MySql.Data.Types;

namespace mitch.Converters
{
    public class UserConverter
    {

        /// <summary>
        /// Dto.name and Dto.surname must be non-null because Trim is called on them. The returned
        /// User is the same object left in the ref argument.
        /// </summary>
        public User ToModel(DTO.User.UserDTO Dto, ref User User, UserType type, Provincia ProvRes, Provincia ProvSede)
        {
            bool IsEdit = false;

            if (User == null)
            {
                User = new User();
            }
            else
            {
                IsEdit = true;
            }

            User.Name = Dto.name.Trim();
            User.Surname = Dto.surname.Trim();
            // Built from the trimmed parts: name " A " and surname "B " give "A B".
            User.NameSurname = Dto.name.Trim() + " " + Dto.surname.Trim();
            User.CompanyName = Dto.companyname;
            User.Date = Dto.date;
            User.Piva = Dto.piva;
            User.CityResidenza = Dto.cityResidenza;
            User.AddressResidenza = Dto.addressResidenza;
            User.CitySede = Dto.citySede;
            User.AddressSede = Dto.addressSede;
            User.Phone = Dto.phone;
            User.Description = Dto.description;
            User.Piva = Dto.piva;

            if (IsEdit)
            {
                User.EditDate = DateTime.Now;
            }
            else
            {
               
                string pw = "";

                if (!string.IsNullOrEmpty(Dto.password))
                {
                    byte[] password_byte = System.Text.Encoding.UTF8.GetBytes(Dto.password);
                    pw = Convert.ToBase64String(password_byte);
                    User.Password = pw;
                }
              

                // Only a new User gets CreateDate. An edited one keeps its stored CreateDate and
                // gets EditDate instead.
                User.CreateDate = DateTime.Now;
            }

            User.Email = Dto.email;
            User.Nickname = Dto.nickname;
            // Every call, whether it creates or edits, marks the user active again.
            User.Active = 1;
            User.Ruolo = Dto.ruolo;
            User.CodeUserTypeNavigation = type;
            User.IdProvinciaResidenzaNavigation = ProvRes;
            User.IdProvinciaSedeNavigation = ProvSede;


            // Invariant culture makes decimals use a dot. Longitude 9.19 and latitude 45.46 give
            // "SRID=4326;POINT(9.19 45.46)", with longitude first as X.
            string position = String.Format(CultureInfo.InvariantCulture.NumberFormat,
                "SRID=4326;POINT({0} {1})", Dto.last_longitude, Dto.last_latitude);

            MySqlGeometry location = MySqlGeometry.Parse(position);
            User.Position = location;

            User.Social = Dto.social;

            return User;
        }

        public UserDTO ToDto(User User, string ProfilePhotoPath, List<DTO.Photo.PhotoDTO> Photos, 
                             List<string> Profession, List<string> ProfessionVisible, 
                             List<Mitch.DTO.User.QualificationDTO> Qualifications, long? id_matching, 
                             int? status_matching, long? id_request_meeting)
        {
            UserDTO Dto = new UserDTO();

            Dto.id = User.Id;
            Dto.name = User.Name;
            Dto.surname = User.Surname;
            Dto.companyname = User.CompanyName;
            Dto.date = User.Date;
            Dto.email = User.Email;
            Dto.nickname = User.Nickname;
            Dto.cityResidenza = User.CityResidenza;
            Dto.addressResidenza = User.AddressResidenza;
            Dto.citySede = User.CitySede;
            Dto.addressSede = User.AddressSede;
            Dto.piva = User.Piva;
            Dto.phone = User.Phone;
            Dto.description = User.Description;
            Dto.active = User.Active;
            Dto.profile_photo_path = ProfilePhotoPath;
            Dto.code_user_type = User.CodeUserType;
            // The match and meeting values come from the arguments, not from User.
            Dto.id_match = id_matching;
            Dto.status_match = status_matching;
            Dto.id_request_meeting = id_request_meeting;
            Dto.onesignalid = User.Onesignalid;
            Dto.ruolo = User.Ruolo;

            // A province is copied only when its navigation is loaded; otherwise the DTO keeps a
            // null province.
            if (User.IdProvinciaResidenzaNavigation != null)
            {
                ProvDTO prov = new ProvDTO()
                {
                    id = User.IdProvinciaResidenzaNavigation.Id,
                    name = User.IdProvinciaResidenzaNavigation.Nome
                };
                Dto.provinceResidenza = prov;
            }

            if (User.IdProvinciaSedeNavigation != null)
            {
                ProvDTO prov = new ProvDTO()
                {
                    id = User.IdProvinciaSedeNavigation.Id,
                    name = User.IdProvinciaSedeNavigation.Nome
                };
                Dto.provinceSede = prov;
            }

            // User.Position must be non-null here. Y is read back as latitude and X as longitude,
            // mirroring ToModel.
            Dto.last_latitude = User.Position.YCoordinate;
            Dto.last_longitude = User.Position.XCoordinate;

            // A null list leaves the DTO property null, since UserDTO sets no defaults. The
            // password is never copied out.
            if (Photos != null)
            {
                Dto.photos = Photos;
            }

            if (Profession != null)
            {
                Dto.profession = Profession;
            }

            if (ProfessionVisible != null)
            {
                Dto.professionVisible = ProfessionVisible;
            }
            if (Qualifications != null)
            {
                Dto.qualifications = Qualifications;
            }

            Dto.social = User.Social;

            return Dto;
        }
    }
}
