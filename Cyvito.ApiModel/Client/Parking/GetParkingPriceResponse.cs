/*
 * Json.NET target for a parking price, returned together with an errFlag int.
 */
namespace Cyvito.ApiModel.Client.Parking
{
    using Newtonsoft.Json;

    public class GetParkingPriceResponse
    {
        [JsonProperty("price")]
        public decimal Price { get; set; }

        /// <summary>
        /// ErrFlag arrives beside Price in the same object, and nothing here links one to the
        /// other.
        /// </summary>
        [JsonProperty("errFlag")]
        public int ErrFlag { get; set; }
    }
}
