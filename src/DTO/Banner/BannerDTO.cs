/*
 * Banner data sent to clients: id, url and an int priority.
 */
namespace Mitch.DTO.Banner
{
    public class BannerDTO
    {
        public long id { get; set; }
        public string url { get; set; }
        public int priority { get; set; }
    }
}
