/*
 * Carries an operation id, an int rating and a comment, bound by property name.
 */
namespace Cyvito.ApiModel.Client
{
    public class SetFeedbackRequest
    {
        public int OperationId { get; set; }

        public int Rating { get; set; }

        public string Comment { get; set; }
    }
}
