/*
 * Carries a name, an NeType code and three int settings for email, push and SMS notices. None of
 * the properties has JsonProperty, so Json.NET binds them by name.
 */
namespace Cyvito.ApiModel.Client
{
    public class NoticeRequest
    {
        public string Name { get; set; }

        public int NeType { get; set; }

        public int NtfEmail { get; set; }

        public int NtfPush { get; set; }

        public int NtfSms { get; set; }
    }
}
