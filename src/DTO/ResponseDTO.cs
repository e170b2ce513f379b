/*
 * Wraps an API reply in a status, an optional payload of type T and an optional error list. The
 * parameterless and payload constructors set status "200" and "OK". The other two take the code
 * and description from the caller, and only the last one sets Errors, which otherwise stays null.
 */
using System.Collections.Generic;

namespace mitch.DTO
{
    public class ResponseDTO<T>
    {
        public StatusDTO Status { get; set; }
        public T Payload { get; set; }
        public List<ErrorDTO> Errors { get; set; }

        public ResponseDTO()
        {
            Status = new StatusDTO
            {
                Code = "200",
                Description = "OK"
            };
        }

        public ResponseDTO(T data)
        {
            Status = new StatusDTO
            {
                Code = "200",
                Description = "OK"
            };
            Payload = data;
        }

        /// <summary>
        /// Payload stays default(T) and Errors stays null.
        /// </summary>
        public ResponseDTO(string statusCode, string statusDescription)
        {
            Status = new StatusDTO();
            Status.Code = statusCode;
            Status.Description = statusDescription;
        }

        public ResponseDTO(string statusCode, string statusDescription, List<ErrorDTO> errors)
        {
            Status = new StatusDTO();
            Status.Code = statusCode;
            Status.Description = statusDescription;
            this.Errors = errors;

        }

    }
}
