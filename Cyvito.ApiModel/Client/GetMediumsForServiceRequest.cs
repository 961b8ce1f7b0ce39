/*
 * Request with a separate integer Month and Year; no range is checked here.
 */
namespace Cyvito.ApiModel.Client
{
    public class GetMediumsForServiceRequest
    {
        public int Month { get; set; }
        public int Year { get; set; }
    }
}
