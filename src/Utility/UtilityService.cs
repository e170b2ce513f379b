/*
 * Builds a string of length characters, each picked uniformly from A to Z and 0 to 9 by a
 * cryptographic random generator.
 */
using System.Linq;
using System.Security.Cryptography;

namespace mitch.Utility
{
    class UtilityService
    {
        public static string RandomString(int length)
        {
            return new string(Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length)
                .Select(s => s[RandomNumberGenerator.GetInt32(s.Length)]).ToArray());
        }
    }
}
