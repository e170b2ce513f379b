/*
 * Checks sign-in credentials against the User table and issues signed JWTs. ValidateUser encodes
 * the password the same way the stored ones are encoded and asks the database for an active user
 * with that email and encoded password. CreateToken reads its signing key from the static
 * Configuration, which must be assigned before the first token is made, and signs a token that
 * lasts one day and carries the user's id and email.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using Mitch.Models;

namespace Mitch.Security
{
    public class SecurityUtils
    {
        /// <summary>
        /// Static, so one configuration is shared by every instance; CreateToken dereferences it
        /// without a null check.
        /// </summary>
        public static IConfiguration Configuration { get; set; }

        // passwords are stored as UserConverter.ToModel writes them: base64 of the UTF-8 bytes
        public bool ValidateUser(string email, string password)
        {
            // Null or empty input is refused without opening a database connection.
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
            {
                return false;
            }

            string stored = Convert.ToBase64String(Encoding.UTF8.GetBytes(password));
            using (mitchdbContext database = new mitchdbContext())
            {
                // Active must be exactly 1, so a matching user with any other value or a null
                // value is refused.
                return database.User.Any(u => u.Email == email && u.Password == stored && u.Active == 1);
            }
        }

        public string CreateToken(User user)
        {
            // ASCII encoding turns any non-ASCII character of the configured token into a '?' byte
            // before it becomes the HMAC key.
            SymmetricSecurityKey key = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(Configuration.GetSection("AppSettings:Token").Value));

            SecurityTokenDescriptor descriptor = new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(new[]
                {
                    new Claim(ClaimTypes.NameIdentifier, user.Id.ToString()),
                    new Claim(ClaimTypes.Name, user.Email)
                }),
                Expires = DateTime.UtcNow.AddDays(1),
                SigningCredentials = new SigningCredentials(key, SecurityAlgorithms.HmacSha512Signature)
            };

            JwtSecurityTokenHandler handler = new JwtSecurityTokenHandler();
            // CreateToken builds the token object, and WriteToken serializes it to the compact
            // header.payload.signature string.
            return handler.WriteToken(handler.CreateToken(descriptor));
        }
    }
}
