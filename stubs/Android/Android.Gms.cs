// Stand-in for the Google Play services (Android.Gms.*), Firebase.Messaging, AndroidX and
// Xamarin.Android.Net bindings that Cyvito.Droid uses. Once the app starts the SMS retriever (or the
// user-consent API), an SMS that reaches the phone (SmsRetriever.Receive, from a test) is
// broadcast to the app's SMS_RETRIEVED receiver, and the consent screen it opens lets the app
// read it (the user allows); Firebase Cloud Messaging hands a new token or a message that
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
        const string UserConsentAction = "com.google.android.gms.auth.api.phone.ACTION_USER_CONSENT";

        internal static bool Listening;

        public static SmsRetrieverClient GetClient(Activity activity) => new SmsRetrieverClient();

        // An SMS reaches the phone: while the app listens for one, Play services broadcasts it.
        public static void Receive(string message)
        {
            if (!Listening)
                return;
            Listening = false;
            var intent = new Intent(SmsRetrievedAction);
            intent.PutExtra(ExtraSmsMessage, message).Extras.Put(ExtraStatus, new Android.Gms.Common.Apis.Statuses(Android.Gms.Common.Apis.CommonStatusCodes.Success));
            intent.Extras.Put(ExtraConsentIntent, new Intent(UserConsentAction).PutExtra(ExtraSmsMessage, message));
            ActivityThread.Current.SendBroadcast(intent);
        }

        // The consent screen: the user lets the app read the message.
        internal static bool Answers(Intent intent, out Result result, out Intent data)
        {
            result = Result.Ok;
            data = new Intent().PutExtra(ExtraSmsMessage, intent.GetStringExtra(ExtraSmsMessage));
            return intent.Action == UserConsentAction;
        }
    }

    public class SmsRetrieverClient : Java.Lang.Object
    {
        internal SmsRetrieverClient()
        {
        }

        public Android.Gms.Tasks.Task StartSmsRetriever() => StartSmsUserConsent(null);

        public Android.Gms.Tasks.Task StartSmsUserConsent(string senderPhoneNumber)
        {
            SmsRetriever.Listening = true;
            return new Android.Gms.Tasks.Task();
        }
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
        internal Statuses(int statusCode) => StatusCode = statusCode;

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
