/*
 * Reads the JSON key Code into the property named Barcode.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class BarcodeResult
    {
        [JsonProperty("Code")]
        public string Barcode { get; set; }
    }
}
