/*
 * Describes one item: an Id read from the key capId, a Name, a double Limit, and three display
 * strings.
 */
using Newtonsoft.Json;

namespace Cyvito.ApiModel.Client
{
    public class Cap
    {
        [JsonProperty("capId")]
        public int Id { get; set; }

        public string Name { get; set; }

        public double Limit { get; set; }

        public string ServiceNames { get; set; }

        public string DisplayPrice { get; set; }

        public string ImageName { get; set; }
    }
}
