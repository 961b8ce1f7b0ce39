// Stand-in for the Google Play services (Android.Gms.*), Firebase.Messaging, AndroidX and
// Xamarin.Android.Net bindings that 005 uses. The SMS retriever listens for nothing yet (that
// belongs to the registration job); Firebase Cloud Messaging hands a new token or a message that
// a test gives it (FirebaseMessagingService.DeliverNewToken, DeliverMessage) to the app's
// messaging service; HTTP goes through .NET's own handler.
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Android.Gms.Tasks
{
    public class Task : Java.Lang.Object
    {
    }
}

namespace Android.Gms.Auth.Api.Phone
{
    public static class SmsRetriever
    {
        public const string SmsRetrievedAction = "com.google.android.gms.auth.api.phone.SMS_RETRIEVED";
        public const string ExtraStatus = "com.google.android.gms.auth.api.phone.EXTRA_STATUS";
        public const string ExtraConsentIntent = "com.google.android.gms.auth.api.phone.EXTRA_CONSENT_INTENT";
        public const string ExtraSmsMessage = "com.google.android.gms.auth.api.phone.EXTRA_SMS_MESSAGE";

        public static SmsRetrieverClient GetClient(Activity activity) => new SmsRetrieverClient();
    }

    public class SmsRetrieverClient : Java.Lang.Object
    {
        internal SmsRetrieverClient()
        {
        }

        public Android.Gms.Tasks.Task StartSmsRetriever() => new Android.Gms.Tasks.Task();

        public Android.Gms.Tasks.Task StartSmsUserConsent(string senderPhoneNumber) => new Android.Gms.Tasks.Task();
    }
}

namespace Android.Gms.Common.Apis
{
    public static class CommonStatusCodes
    {
        public const int Success = 0;
        public const int Timeout = 15;
    }

    public class Statuses : Java.Lang.Object
    {
        public int StatusCode { get; }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        const string MessagingEvent = "com.google.firebase.MESSAGING_EVENT";

        // Firebase's side: the running app's messaging service (the one its manifest declares for
        // MESSAGING_EVENT) gets the token, or the message, on the main thread.
        public static void DeliverNewToken(string token) =>
            ActivityThread.Current.StartService(MessagingEvent, service => ((FirebaseMessagingService)service).OnNewToken(token));

        public static void DeliverMessage(RemoteMessage message) =>
            ActivityThread.Current.StartService(MessagingEvent, service => ((FirebaseMessagingService)service).OnMessageReceived(message));

        public virtual void OnNewToken(string token)
        {
        }

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        readonly Notification notification;

        // A message with a notification body, or (null) a data-only message.
        public RemoteMessage(string notificationBody = null)
        {
            if (notificationBody != null)
                notification = new Notification { Body = notificationBody };
        }

        public string From { get; }

        public IDictionary<string, string> Data { get; } = new Dictionary<string, string>();

        public Notification GetNotification() => notification;

        public class Notification : Java.Lang.Object
        {
            public string Body { get; internal set; }
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Activity
    {
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        // The app's colour resources are not loaded on the headless host.
        public static int GetColor(Context context, int id) => 0;
    }
}

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : System.Net.Http.HttpClientHandler
    {
    }
}
