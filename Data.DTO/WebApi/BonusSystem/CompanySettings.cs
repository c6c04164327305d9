using Newtonsoft.Json;

namespace Data.DTO.WebApi.BonusSystem
{
    /// <summary>
    /// The company's loyalty settings as the service answers them.
    /// </summary>
    public class CompanySettings
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("maxPointsShare")]
        public decimal MaxPointsShare { get; set; }

        [JsonProperty("cashbackRate")]
        public decimal CashbackRate { get; set; }
    }
}
