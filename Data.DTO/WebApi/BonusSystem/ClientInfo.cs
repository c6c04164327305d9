/*
 * Answer of GetClientInfoByCode and GetClientInfoByPhone as Newtonsoft maps it. Each property
 * reads the JSON name in its attribute. A name missing from the answer leaves null for objects and
 * strings, and 0 for decimals.
 */
using System;
using Newtonsoft.Json;

namespace Data.DTO.WebApi.BonusSystem
{
    /// <summary>
    /// A customer found by code or phone, with what the current purchase may spend.
    /// </summary>
    public class ClientInfo
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("user")]
        public ClientUser User { get; set; }

        [JsonProperty("purchase")]
        public ClientPurchase Purchase { get; set; }
    }

    public class ClientUser
    {
        /// <summary>
        /// Text that is not a GUID, or null, makes deserialization fail rather than give
        /// Guid.Empty.
        /// </summary>
        [JsonProperty("uid")]
        public Guid Uid { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("participant")]
        public ClientParticipant Participant { get; set; }
    }

    public class ClientParticipant
    {
        [JsonProperty("points")]
        public decimal Points { get; set; }

        [JsonProperty("discountRate")]
        public decimal DiscountRate { get; set; }
    }

    public class ClientPurchase
    {
        [JsonProperty("maxPoints")]
        public decimal MaxPoints { get; set; }
    }
}
