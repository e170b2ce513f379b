/*
 * A code and description pair that ResponseDTO fills, with "200" and "OK" as its success values.
 */
namespace mitch.DTO
{
    public class StatusDTO
    {
        public string Code { get; set; }
        public string Description { get; set; }

        public StatusDTO()
        {
        }
    }
}
