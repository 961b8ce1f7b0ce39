/*
 * Carries the new surname, name and soccardnum values for Json.NET to serialize under those
 * lowercase keys.
 */
namespace Cyvito.ApiModel.Client
{
    using System.Diagnostics.CodeAnalysis;

    using Newtonsoft.Json;

    /// <summary>
    /// This suppression only silences an analyzer rule. It has no effect on how Json.NET reads or
    /// writes the class.
    /// </summary>
    [SuppressMessage("ReSharper", "StyleCop.SA1306", Justification = "Many places.")]
    public class ChangePersDataRequest
    {
        [JsonProperty(PropertyName = "surname")]
        public string Surname { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "soccardnum")]
        public string Soccardnum { get; set; }
    }
}
