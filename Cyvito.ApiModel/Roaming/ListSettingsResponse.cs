/*
 * One setting held as a Name and a Value string.
 */
namespace Cyvito.ApiModel.Roaming
{
    public class ListSettingsResponse
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
