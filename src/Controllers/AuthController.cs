/*
 * Issues JWTs to clients through two actions, a password login and a social login, both reading
 * the User table through a context the controller creates itself. Each action finds an active user
 * by case-insensitive email, makes sure a Documenti/{id}/photo folder exists, stores the caller's
 * push id on the user, saves, and returns a two-item list of the token followed by the user id.
 * The social action also creates a user when none matches and a social value is given. Any
 * exception is logged and turned into the ERR_INNER result rather than propagating.
 */
using log4net;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using mitch.Converters;
using mitch.DTO;
using mitch.DTO.User;
using mitch.Utility;
using Mitch.Models;
using Mitch.Security;
using MySql.Data.Types;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Mitch.Controllers
{
    public class AuthController : ControllerBase
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Created in the constructor and shared by both actions of one controller instance;
        /// changes reach the database only through its SaveChanges calls.
        /// </summary>
        private readonly mitchdbContext Database;

        public AuthController()
        {
            this.Database = new mitchdbContext();
        }


        [ActionName("login")]
        public ResponseDTO<object> POSTlogin([FromBody] UserDTO dto, string pushid, bool is_from_dashboard)      
        {
            log.Info("AuthController - POSTlogin - START");
            string query;
            try
            {
                query = "SET character_set_results=latin1; Select * from user where Active = 1";

                var AllUserInDb = Database.User.FromSqlRaw(query).ToList();

                // Only rows with Active == 1 count, so a deactivated account gets the same
                // ERR_AUTH answer as an unknown email.
                User currentUser = Database.User.Where(x => x.Email.ToLower().Equals(dto.email.ToLower()) && x.Active == 1).FirstOrDefault<User>();

                if (currentUser == null)
                {
                    //	generate unauthorized response
                    log.Info("UserController - POSTlogin - CurrentUser Null. username: " + dto.email);
                    return new ResponseDTO<Object>(ExitValue.ERR_AUTH_CODE, ExitValue.ERR_AUTH_DESC);
                }
                // Dashboard callers must have Ruolo exactly "admin"; the comparison is
                // case-sensitive, and a null Ruolo throws and ends in ERR_INNER. When the query
                // omits is_from_dashboard it is false and the role is not checked.
                if (is_from_dashboard && !currentUser.Ruolo.Equals("admin"))
                {
                    return new ResponseDTO<Object>(ExitValue.ERR_AUTH_CODE, ExitValue.ERR_AUTH_DESC);
                }

                // Folder creation failures are written to the console and swallowed, so login
                // continues without the folder.
                try
                {
                    long id = currentUser.Id;
                    string photoFolder = id.ToString() + "/photo";
                    string photoFolderPath = "";

                    photoFolderPath = System.IO.Path.Combine("Documenti/", photoFolder);
                    System.IO.Directory.CreateDirectory(photoFolderPath);

                }
                catch (Exception ex)
                {
                    System.Console.WriteLine("ex" + ex.Message);
                }
                SecurityUtils su = new SecurityUtils();

                // Credentials are checked after the folder step, so a failed attempt for an
                // existing email still creates that user's folder.
                if (!su.ValidateUser(dto.email, dto.password))
                {
                    string decodedString = Encoding.UTF8.GetString(Convert.FromBase64String(currentUser.Password));
                    User currentUserCodified = Database.User.Where(u => u.Email == dto.email && u.Active == 1).FirstOrDefault<User>();
                    if(currentUserCodified != null && !decodedString.Equals(dto.password))
                    {
                        return new ResponseDTO<Object>(ExitValue.ERR_PASSWORD_CODE, ExitValue.ERR_PASSWORD_DESC);
                    }
                   

                    //	generate unauthorized response
                    return new ResponseDTO<Object>(ExitValue.ERR_AUTH_CODE, ExitValue.ERR_AUTH_DESC);
                }

                // The push id is overwritten on every successful login, with null when the query
                // omits it, and is persisted before the token is built.
                currentUser.Onesignalid = pushid;

                Database.SaveChanges();

                //	generate the jwt for the local user...
                string JwtToken = su.CreateToken(currentUser);

                // Clients read the response by position: index 0 is the token, index 1 the user id
                // as a string.
                List<string> responses = new List<string>();

                responses.Add(JwtToken);
                responses.Add(currentUser.Id.ToString());

                log.Info("AuthController - POSTlogin - token created for user id: " + currentUser.Id);

                //	returns the token and the user id to the client...
                return new ResponseDTO<object>(responses);
            }
            catch (Exception e)
            {
                log.Error(e);
                return new ResponseDTO<object>(ExitValue.ERR_INNER_CODE, ExitValue.ERR_INNER_DESC);

            }
        }



        [ActionName("loginSocial")]
        public ResponseDTO<object> POSTloginSocial([FromBody] UserDTO dto, string pushid)
        {
            log.Info("AuthController - POSTloginSocial - START");
            try
            {
                User currentUser = Database.User.Where(x => x.Email.ToLower().Equals(dto.email.ToLower()) && x.Active == 1).FirstOrDefault<User>();


                // A missing user with no social value is refused; a missing user with a social
                // value is registered on the spot in the next branch.
                if (currentUser == null && dto.social == null)
                {
                    //generate unauthorized response
                    log.Info("UserController - POSTloginSocial - CurrentUser Null. Social Null. username: " + dto.email);
                    return new ResponseDTO<Object>(ExitValue.ERR_AUTH_CODE, ExitValue.ERR_AUTH_DESC);
                }
                else if (currentUser == null && dto.social != null)
                {
                    // New social users get the UserType whose Code is "LBF"; if no such row exists
                    // the converter receives null.
                    UserType userType = Database.UserType.Where(c => c.Code == "LBF").FirstOrDefault<UserType>();
                    UserConverter converter = new UserConverter();
                    User existingUser = null;

                    // These DTO fields are forced before conversion, so whatever the client sent
                    // for role, surname or coordinates is ignored.
                    dto.ruolo = "user";
                    dto.surname = "";
                    dto.last_latitude = 0;
                    dto.last_longitude = 0;

                    // existingUser is passed as null, so the converter builds a fresh User rather
                    // than updating one.
                    currentUser = converter.ToModel(dto, ref existingUser, userType, null, null);
                    Database.User.Add(currentUser);
                    // Saving before CreateToken gives the new row its database Id, which the
                    // response then reports.
                    Database.SaveChanges();

                    // This branch returns without creating the photo folder or storing the push
                    // id; those happen only on a later social login for the now-existing user.
                    SecurityUtils su = new SecurityUtils();
                    string JwtToken = su.CreateToken(currentUser);

                    List<string> responses = new List<string>();
                    responses.Add(JwtToken);
                    responses.Add(currentUser.Id.ToString());

                    return new ResponseDTO<object>(responses);
                }
                
                // Reached only when an active user matched the email; folder creation is attempted
                // and any failure is silently ignored.
                try
                {
                    long id = currentUser.Id;
                    string photoFolder = id.ToString() + "/photo";
                    string photoFolderPath = "";

                    photoFolderPath = System.IO.Path.Combine("Documenti/", photoFolder);
                    System.IO.Directory.CreateDirectory(photoFolderPath);

                }
                catch (Exception)
                {
                }
                // As in POSTlogin, the stored push id is replaced on each social login and saved
                // before the token is issued.
                currentUser.Onesignalid = pushid;
                Database.SaveChanges();

                //generate the jwt for the local user...
                SecurityUtils su1 = new SecurityUtils();
                string JwtToken1 = su1.CreateToken(currentUser);

                List<string> responses1 = new List<string>();
                responses1.Add(JwtToken1);
                responses1.Add(currentUser.Id.ToString());

                log.Info("AuthController - POSTloginSocial - token created for user id: " + currentUser.Id);

                //returns the token and the user id to the client...
                return new ResponseDTO<object>(responses1);
            }
            catch (Exception e)
            {
                log.Error(e);
                return new ResponseDTO<object>(ExitValue.ERR_INNER_CODE, ExitValue.ERR_INNER_DESC);
            }
        }

    }
}
