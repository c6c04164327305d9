/*
 * Maps the JSON "id" of a transaction answer to a long.
 */
using Newtonsoft.Json;

namespace Data.DTO.WebApi.BonusSystem
{
    public class TransactionResponse
    {
        [JsonProperty("id")]
        public long TransactionId { get; set; }
    }
}
