/*
 * Holds one error code and its description, the item type of the Errors list in ResponseDTO.
 */
namespace mitch.DTO
{
    public class ErrorDTO
    {
        public string Code { get; set; }
        public string Description { get; set; }

        public ErrorDTO(string code, string description)
        {
            this.Code = code;
            this.Description = description;
        }
    }
}
