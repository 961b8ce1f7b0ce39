/*
 * Pairs a TrfpId with a DateTime value that is kept as a string, so its format is not checked
 * here.
 */
namespace Cyvito.ApiModel.Client
{
    public class TicketIdRequest
    {
        public int TrfpId { get; set; }

        public string DateTime { get; set; }
    }
}
