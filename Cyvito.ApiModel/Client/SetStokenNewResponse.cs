/*
 * Json.NET target holding a single barcode string.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class SetStokenNewResponse
    {
        [JsonProperty("barcode")]
        public string Barcode { get; set; }
    }
}
