/*
 * Holds a tariff catalogue as four flat arrays: providers, ticket types, services and tariffs.
 * Each Tariff row points at the other three by int id, not by object reference. A caller joins
 * them by matching Tariff.Provider, Tariff.Type and Tariff.Service against the Id of the matching
 * entries. For example, a tariff with providerId 3 belongs with the Providers entry whose Id is 3.
 */
namespace Cyvito.ApiModel.Client
{
    using Newtonsoft.Json;

    public class ListTariff
    {
        /// <summary>
        /// The four arrays have no JsonProperty, so Json.NET binds them by property name
        /// (Providers, Types, Services, Tariffs), and reading is case-insensitive.
        /// </summary>
        public Provider[] Providers { get; set; }

        /// <summary>
        /// Inside ListTariff, Type names the nested class below, not System.Type. In the same way,
        /// Service and Tariff here mean the nested classes and not the top-level classes of those
        /// names. Code outside must write ListTariff.Tariff to reach the nested one.
        /// </summary>
        public Type[] Types { get; set; }

        public Service[] Services { get; set; }

        public Tariff[] Tariffs { get; set; }

        public class Provider
        {
            [JsonProperty("id")]
            public int Id { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }
        }

        public class Type
        {
            [JsonProperty("id")]
            public int Id { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("desc")]
            public string Desc { get; set; }
        }

        public class Service
        {
            [JsonProperty("id")]
            public int Id { get; set; }

            [JsonProperty("type")]
            public int Type { get; set; }

            [JsonProperty("isZoned")]
            public string IsZoned { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }
        }

        public class Tariff
        {
            /// <summary>
            /// Despite its name, Provider holds the providerId value as an int, not a Provider
            /// object. Type and Service below follow the same pattern.
            /// </summary>
            [JsonProperty("providerId")]
            public int Provider { get; set; }

            [JsonProperty("typeId")]
            public int Type { get; set; }

            [JsonProperty("serviceId")]
            public int Service { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("price")]
            public decimal Price { get; set; }

            [JsonProperty("trfpId")]
            public int TrfpId { get; set; }

            [JsonProperty("trfId")]
            public int TrfId { get; set; }
        }
    }
}
