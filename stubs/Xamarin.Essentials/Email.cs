// Stand-in for Xamarin.Essentials.Email: no mail app runs here, so each message the app asks to
// compose is printed and kept in Composed, where a test can read it.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum EmailBodyFormat
    {
        PlainText,
        Html
    }

    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public EmailBodyFormat BodyFormat { get; set; }

        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static readonly List<EmailMessage> Composed = new List<EmailMessage>();

        public static Task ComposeAsync(EmailMessage message)
        {
            System.Console.WriteLine($"email: to {string.Join(", ", message.To ?? new List<string>())}: {message.Subject}");
            lock (Composed)
                Composed.Add(message);
            return Task.CompletedTask;
        }
    }
}
