/*
 * Client payload with a nullable version number and a nullable int flag.
 */
namespace Mitch.DTO
{
    public class VersionDTO
    {
        public long? version { get; set; }

        public int? is_sociale_on { get; set; }
    }
}
