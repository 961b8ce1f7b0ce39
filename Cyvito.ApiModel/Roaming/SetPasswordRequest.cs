/*
 * Request carrying a single SMSCode string, with no JSON attributes.
 */
namespace Cyvito.ApiModel.Roaming
{
    public class SetPasswordRequest
    {
        public string SMSCode { get; set; }
    }
}
