/*
 * Request carrying OldPassword and NewPassword strings with no JSON attributes.
 */
namespace Cyvito.ApiModel.Client
{
    public class ChangepasswordRequest
    {
        public string NewPassword { get; set; }

        public string OldPassword { get; set; }
    }
}
