/*
 * Response carrying a single integer CheckResult with no JSON attributes.
 */
namespace Cyvito.ApiModel.Roaming
{
    public class CheckRegistrationResponse
    {
        public int CheckResult { get; set; }
    }
}
