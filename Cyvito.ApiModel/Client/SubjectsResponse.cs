namespace Cyvito.ApiModel.Client
{
    /// <summary>
    /// The subjects response.
    /// </summary>
    public class SubjectsResponse
    {
        /// <summary>
        /// Gets or sets the subject id.
        /// </summary>
        public int SubjectId { get; set; }

        /// <summary>
        /// Gets or sets the subject name.
        /// </summary>
        public string SubjectName { get; set; }
    }
}
