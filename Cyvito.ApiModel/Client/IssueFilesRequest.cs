/*
 * Pairs a FileName with a FileBlob; both are plain strings.
 */
namespace Cyvito.ApiModel.Client
{
    public class IssueFilesRequest
    {
        public string FileName { get; set; }
        public string FileBlob { get; set; }

    }
}
