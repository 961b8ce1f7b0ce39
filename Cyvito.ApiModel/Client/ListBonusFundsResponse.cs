/*
 * One entry with bsId, bsName and three decimals, maxBuyPct, bonusAmount and moneyAmount, each
 * read from its camel-case JSON key.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class ListBonusFundsResponse
    {
        [JsonProperty("bsId")]
        public int BsId { get; set; }

        [JsonProperty("bsName")]
        public string BsName { get; set; }

        [JsonProperty("maxBuyPct")]
        public decimal MaxBuyPct { get; set; }

        [JsonProperty("bonusAmount")]
        public decimal BonusAmount { get; set; }

        [JsonProperty("moneyAmount")]
        public decimal MoneyAmount { get; set; }
    }
}
