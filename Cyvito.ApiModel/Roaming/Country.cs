/*
 * Country entry with Id, Code and Name strings and a boolean IsDefault.
 */
namespace Cyvito.ApiModel.Roaming
{
    public class Country
    {
        public string Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public bool IsDefault {get; set;}
    }
}
