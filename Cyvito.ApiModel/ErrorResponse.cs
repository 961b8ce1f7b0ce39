/*
 * Error payload whose IsErrorResponse is an int, not a bool, alongside error, code and message
 * strings and a ServiceId.
 */
namespace Cyvito.ApiModel
{
	public class ErrorResponse
	{
		public int IsErrorResponse { get; set; }

		public string Error { get; set; }

		public string ErrorCode { get; set; }

		public string ErrorDeveloperMessage { get; set; }

		public string ErrorUserMessage { get; set; }

        public string ServiceId { get; set; }
	}
}
