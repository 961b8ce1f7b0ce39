/*
 * Request with phone, email, password, surname, name and appId strings. RegionId is sent under
 * regId, so the C# name and the JSON key differ.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Roaming
{
    public class AddClientAppRequest
    {
        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("regId")]
        public int RegionId { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("surname")]
        public string Surname { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("appId")]
        public string AppId { get; set; }
    }
}
