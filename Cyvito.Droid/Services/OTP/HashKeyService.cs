/*
 * Supports SMS one-time codes through Google Play services. HashKeyService returns the app hash
 * string from HashKeyHelper and starts the SMS User Consent API. The broadcast receiver then waits
 * for Play services to report a retrieved message. On success it launches the consent screen, so
 * the result comes back to the current activity under MainActivity.SMSRETRIEVERCODE.
 */
using Android.App;
using Android.Content;
using Android.Gms.Auth.Api.Phone;
using Android.Gms.Common.Apis;
using Android.OS;
using Cyvito.Services;
using Xamarin.Essentials;

namespace Cyvito.Droid.Services.OTP
{
    public class HashKeyService : IHashService
    {
        public string GenerateHashKey()
        {
            HashKeyHelper hashKeyHelper = new HashKeyHelper();
            string appCodeHash =  hashKeyHelper.GetAppHashKey(Platform.CurrentActivity);
            return appCodeHash;
        }

        public void StartSmsRetriverReceiver()
        {
            SmsRetrieverClient client = SmsRetriever.GetClient(Platform.CurrentActivity);
            // A null sender means a message from any number can trigger the consent prompt.
            client.StartSmsUserConsent(null);
        }
    }

    /// <summary>
    /// The permission limits delivery of this broadcast to senders that hold it, such as Google
    /// Play services.
    /// </summary>
    [BroadcastReceiver(Exported = true, Permission = "com.google.android.c2dm.permission.SEND")]
    [IntentFilter(new[] { SmsRetriever.SmsRetrievedAction })]
    public class HashKeySMSBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                // Ignores anything but the SMS-retrieved broadcast, and stops early below when the
                // intent has no extras.
                if (intent == null || intent.Action != SmsRetriever.SmsRetrievedAction)
                {
                    return;
                }

                Bundle extras = intent.Extras;
                if (extras == null)
                {
                    return;
                }

                var retrievedStatus = (Statuses)extras.Get(SmsRetriever.ExtraStatus);
                switch (retrievedStatus.StatusCode)
                {
                    case CommonStatusCodes.Success:

                        //When the token is retrieved, startActivityForResult is called to display a consent dialog to the user, asking their permission to share the message with this app.
                        var messageIntent = (Intent)extras.GetParcelable(SmsRetriever.ExtraConsentIntent);
                        Platform.CurrentActivity.StartActivityForResult(messageIntent, MainActivity.SMSRETRIEVERCODE);
                        break;
                    // A timeout, like any other status, is ignored without showing anything.
                    case CommonStatusCodes.Timeout:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                // Errors, such as a missing status or consent intent, are logged instead of
                // rethrown.
                App.Log.LogError(ex, "OnReceive");
            }
        }
    }
}
