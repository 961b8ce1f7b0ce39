/*
 * Response with one Warning string and no JSON attributes attached.
 */
namespace Cyvito.ApiModel.Client
{
    public class GetClientRemoveWarningResponse
    {
        public string Warning { get; set; }
    }
}
