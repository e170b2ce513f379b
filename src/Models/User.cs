/*
 * Entity for an account row at the centre of the model: chats, matchings, push history,
 * qualifications, photos and professions all point back to it through collections the constructor
 * creates empty, and it points to its UserType and two Provincia rows. Login and chat read it by
 * Email and Active; login writes Onesignalid.
 */
using System;
using System.Collections.Generic;
using MySql.Data.Types;

namespace Mitch.Models
{
    public class User
    {
        public User()
        {
            ChatIdReceiverNavigation = new HashSet<Chat>();
            ChatIdSenderNavigation = new HashSet<Chat>();
            MatchingIdUserRequestNavigation = new HashSet<Matching>();
            MatchingIdUserResponseNavigation = new HashSet<Matching>();
            PushHistory = new HashSet<PushHistory>();
            Qualification = new HashSet<Qualification>();
            UserPhoto = new HashSet<UserPhoto>();
            UserProfession = new HashSet<UserProfession>();
            UserProfessionVisible = new HashSet<UserProfessionVisible>();
        }

        public long Id { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string NameSurname { get; set; }
        public string CompanyName { get; set; }
        public DateTime? Date { get; set; }
        public string Nickname { get; set; }
        public string Email { get; set; }
        public string CityResidenza { get; set; }
        public long? IdProvinciaResidenza { get; set; }
        public string AddressResidenza { get; set; }
        public string CitySede { get; set; }
        public string AddressSede { get; set; }
        public long? IdProvinciaSede { get; set; }
        public string Phone { get; set; }
        public string Description { get; set; }
        public string Piva { get; set; }
        /// <summary>
        /// Uses the MySql.Data geometry struct rather than a general .NET spatial type.
        /// </summary>
        public MySqlGeometry Position { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// String foreign key matching UserType.Code, reached through CodeUserTypeNavigation.
        /// </summary>
        public string CodeUserType { get; set; }
        /// <summary>
        /// Compared exactly with "admin" for dashboard login; social sign-up sets "user".
        /// </summary>
        public string Ruolo { get; set; }
        /// <summary>
        /// Lookups in the controllers and the chat hub only consider rows where this equals 1.
        /// </summary>
        public byte Active { get; set; }
        /// <summary>
        /// Overwritten with the client's push id on each successful login.
        /// </summary>
        public string Onesignalid { get; set; }
        public string TempPassCode { get; set; }
        public long? Version { get; set; }
        public DateTime? EditDate { get; set; }
        public DateTime? CreateDate { get; set; }
        public string Social { get; set; }
        public byte? IsSocialOn { get; set; }

        public virtual UserType CodeUserTypeNavigation { get; set; }
        public virtual Provincia IdProvinciaResidenzaNavigation { get; set; }
        public virtual Provincia IdProvinciaSedeNavigation { get; set; }
        /// <summary>
        /// Chat and Matching each get two collections because every such row refers to two users,
        /// one in each role.
        /// </summary>
        public virtual ICollection<Chat> ChatIdReceiverNavigation { get; set; }
        public virtual ICollection<Chat> ChatIdSenderNavigation { get; set; }
        public virtual ICollection<Matching> MatchingIdUserRequestNavigation { get; set; }
        public virtual ICollection<Matching> MatchingIdUserResponseNavigation { get; set; }
        public virtual ICollection<PushHistory> PushHistory { get; set; }
        public virtual ICollection<Qualification> Qualification { get; set; }
        public virtual ICollection<UserPhoto> UserPhoto { get; set; }
        public virtual ICollection<UserProfession> UserProfession { get; set; }
        public virtual ICollection<UserProfessionVisible> UserProfessionVisible { get; set; }
    }
}
