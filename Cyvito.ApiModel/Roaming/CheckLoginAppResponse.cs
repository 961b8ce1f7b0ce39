/*
 * Response holding region data, support contacts, display settings and a list of ApiInfo entries.
 * Two members add logic: CurrencyFormat falls back to a fixed pattern, and ClientServiceUrl picks
 * one URL out of ServiceList.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Roaming
{
    public class CheckLoginAppResponse
    {
        [JsonProperty("homeReg")]
        public int? HomeReg { get; set; }

        [JsonProperty("curRegionName")]
        public string CurRegionName { get; set; }

        [JsonProperty("curRgnPr")]
        public int CurRgnPr { get; set; }

        [JsonProperty("supPhone")]
        public string SupPhone { get; set; }

        [JsonProperty("supMail")]
        public string SupMail { get; set; }

        [JsonProperty("serviceList")]
        public List<ApiInfo> ServiceList { get; set; }

        [JsonProperty("clientId")]
        public string ClientId { get; set; }

        /// <summary>
        /// The backing field keeps whatever was set, including null or empty.
        /// </summary>
        private string _currencyFormat;
        [JsonProperty("currencyFormat")]
        public string CurrencyFormat
        {
            // Returns the stored text unless it is null or empty, and otherwise the literal ₽0.00,
            // so serializing this object writes the fallback too.
            get
            {
                return !string.IsNullOrEmpty(_currencyFormat)
                    ? _currencyFormat
                    : "₽0.00";
            }
            set => _currencyFormat = value;
        }

        [JsonProperty("serviceUrl")]
        public string ServiceUrl { get; set; }

        [JsonProperty("accountUrl")]
        public string AccountUrl { get; set; }

        [JsonProperty("theme")]
        public string Theme { get; set; }

        [JsonProperty("barcodeFormat")]
        public string BarcodeFormat { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Takes the first ServiceList entry whose UrlType is 4, or null if the list is null or has
        /// no match. With entries typed 1, 4 and 4, the first type-4 Url wins.
        /// </summary>
        public string ClientServiceUrl => ServiceList?.FirstOrDefault(service => service.UrlType == 4)?.Url;
    }
}
