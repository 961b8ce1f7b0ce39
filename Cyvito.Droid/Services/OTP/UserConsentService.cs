/*
 * Starts the SMS User Consent API for messages from any sender, as HashKeyService does, and the
 * consent result then arrives through HashKeySMSBroadcastReceiver.
 */
using Android.Gms.Auth.Api.Phone;
using Cyvito.Services;
using Xamarin.Essentials;

namespace Cyvito.Droid.Services.OTP
{
    public class UserConsentService : IUserConsentService
    {
        public void StartSmsRetriverReceiver()
        {
            SmsRetrieverClient client = SmsRetriever.GetClient(Platform.CurrentActivity);
            client.StartSmsUserConsent(null);
        }
    }
}
