namespace Cyvito.ApiModel.Client
{
    public enum IdentType
    {
        /// <summary>
        /// Zero is the default, so an unset field reads as none.
        /// </summary>
        none = 0,
        /// <summary>
        /// document number
        /// </summary>
        doc = 1,
        /// <summary>
        /// cyvito email
        /// </summary>
        email = 2,
        /// <summary>
        /// phone number in E.164 format
        /// </summary>
        phone = 3,
    }
}
