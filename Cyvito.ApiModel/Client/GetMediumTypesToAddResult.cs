/*
 * Result with a single integer Medium_type and no JSON attributes.
 */
namespace Cyvito.ApiModel.Client
{
    public class GetMediumTypesToAddResult
    {
        public int Medium_type { get; set; }
    }
}
