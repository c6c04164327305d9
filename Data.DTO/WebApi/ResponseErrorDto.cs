using Newtonsoft.Json;

namespace Data.DTO.WebApi
{
    /// <summary>
    /// Error body of the loyalty service: { errorCode, message }.
    /// </summary>
    public class ResponseErrorDto
    {
        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
