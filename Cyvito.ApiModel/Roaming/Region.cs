/*
 * Region with an integer RgnId and a Name string.
 */
namespace Cyvito.ApiModel.Roaming
{
    public class Region
    {
        public int RgnId { get; set; }

        public string Name { get; set; }
    }
}
