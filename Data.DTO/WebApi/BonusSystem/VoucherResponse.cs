/*
 * Receives a voucher reply that Newtonsoft.Json fills by the JSON names in the JsonProperty
 * attributes, not by the property names.
 */
using Newtonsoft.Json;
using System;

namespace Data.DTO.WebApi.BonusSystem
{
    public class VoucherResponse
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("qrCodeText")]
        public string QrCodeText { get; set; }

        /// <summary>
        /// The JSON names differ from the C# names, so a property can be renamed safely, but
        /// changing the attribute string breaks the mapping.
        /// </summary>
        [JsonProperty("qrCode128")]
        public string QrCode128Image { get; set; }

        [JsonProperty("qrCode256")]
        public string QrCode256Image { get; set; }

        /// <summary>
        /// Read as a DateTime, so a plain number in expiresIn fails to convert.
        /// </summary>
        [JsonProperty("expiresIn")]
        public DateTime Expires { get; set; }

        [JsonProperty("points")]
        public decimal Points { get; set; }
    }
}
