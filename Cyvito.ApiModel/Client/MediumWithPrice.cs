/*
 * Adds a price, a discount flag and Trfp_id to all of Medium's bound fields.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class MediumWithPrice : Medium
    {
        public decimal Price { get; set; }

        /// <summary>
        /// IsDiscount is read from Priv_sign. Price and Trfp_id have no JsonProperty and bind by
        /// their own names.
        /// </summary>
        [JsonProperty("Priv_sign")]
        public DiscountFlag IsDiscount { get; set; }

        public int Trfp_id { get; set; }
    }
}
