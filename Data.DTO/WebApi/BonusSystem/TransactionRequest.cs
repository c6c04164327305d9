using Newtonsoft.Json;

namespace Data.DTO.WebApi.BonusSystem
{
    /// <summary>
    /// A closed purchase sent to the service: the guest (code or phone), the total, the part that
    /// loyalty leaves out, and the points written off.
    /// </summary>
    public class TransactionRequest
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("total")]
        public decimal Total { get; set; }

        [JsonProperty("skipLoyaltyTotal")]
        public decimal SkipLoyaltyTotal { get; set; }

        [JsonProperty("points")]
        public decimal Points { get; set; }

        [JsonProperty("receiptNumber")]
        public string ReceiptNumber { get; set; }
    }
}
