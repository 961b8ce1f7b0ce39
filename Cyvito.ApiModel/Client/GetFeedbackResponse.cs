/*
 * Response with an OperationId, a Lang string, an integer Rating and a Comment.
 */
namespace Cyvito.ApiModel.Client
{
    public class GetFeedbackResponse
    {
        public int OperationId { get; set; }

        public string Lang { get; set; }

        public int Rating { get; set; }

        public string Comment { get; set; }
    }
}
