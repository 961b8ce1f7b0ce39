/*
 * Request body whose mediumSid byte[] is written by Json.NET as a base64 string.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class SetStokenReplaceRequest
    {
        [JsonProperty("mediumSid")]
        public byte[] MediumSid { get; set; }
    }
}
