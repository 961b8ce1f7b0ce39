/*
 * Request that bundles contact strings, a SubjectId, free text and a list of IssueFilesRequest
 * entries.
 */
using System.Collections.Generic;

namespace Cyvito.ApiModel.Client
{
    public class IssuesRequest
    {
        /// <summary>
        /// This is a public field, not a property, and it is null until assigned.
        /// </summary>
        public List<IssueFilesRequest> Files;

        public string Email { get; set; }

        public int SubjectId { get; set; }

        public string FreeSubjectName { get; set; }

        public string IssueContent { get; set; }

        public string Phone { get; set; }

        public string Region { get; set; }
    }
}
