/*
 * Creates the app in a fixed order: it stores Instance, initialises Essentials and then Forms,
 * registers the service implementations and only then loads App. OnActivityResult chooses a flow
 * by request code. A finished image pick hands its bytes, or null, to
 * PickImageTaskCompletionSource. An accepted SMS consent screen sends the message text through
 * MessagingCenter.
 */
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Auth.Api.Phone;
using Android.OS;
using Cyvito.Droid.Services;
using Cyvito.Droid.Services.Nfc;
using Cyvito.Droid.Services.OTP;
using Cyvito.Models;
using Cyvito.Services;
using Cyvito.Services.Nfc;
using Xamarin.Forms;

namespace Cyvito.Droid
{
    /// <summary>
    /// Hosts the shared Xamarin.Forms app, registers the Android services Cyvito resolves through
    /// DependencyService, and completes the activity results the picture picker and the SMS
    /// consent flow wait for.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        public const string CHANNEL_ID = "cyvito_notifications";
        /// <summary>
        /// OnActivityResult matches on these codes, so whoever starts the pick or the consent
        /// screen must pass the same number. Any other code falls through both branches and is
        /// ignored.
        /// </summary>
        public const int PICKIMAGEID = 1000;
        public const int SMSRETRIEVERCODE = 1001;

        /// <summary>
        /// Assigned in OnCreate, so it is null until the first activity is created and afterwards
        /// refers to the most recently created one.
        /// </summary>
        public static MainActivity Instance { get; private set; }

        /// <summary>
        /// OnActivityResult calls SetResult on this, and a TaskCompletionSource accepts that only
        /// once. A fresh source has to be assigned before each pick, and if none is set the result
        /// is dropped.
        /// </summary>
        public TaskCompletionSource<PicturePickerResult> PickImageTaskCompletionSource { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Instance = this;

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);

            // Registered before LoadApplication so that App and its pages can resolve these
            // interfaces while they are being built.
            DependencyService.Register<INfcReader, NfcReader>();
            DependencyService.Register<INfcCardAlg, NfcCardAlg>();
            DependencyService.Register<IToastMessage, ToastMessageAndroid>();
            DependencyService.Register<IStatusBarColor, StatusBarColor>();
            DependencyService.Register<IKeyboardHelper, DroidKeyboardHelper>();
            DependencyService.Register<IPicturePicker, PicturePickerImplementation>();
            DependencyService.Register<IUserConsentService, UserConsentService>();
            DependencyService.Register<IHashService, HashKeyService>();
            DependencyService.Register<INativeHttpMessageHandlerProvider, AndroidHttpMessageHandlerProvider>();

            LoadApplication(new App());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Xamarin.Essentials completes its pending permission requests from this call.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == PICKIMAGEID)
            {
                // A cancelled pick completes with null, which FeedbackPage treats as nothing picked.
                if (resultCode == Result.Ok && data?.Data != null)
                {
                    // The whole picture is copied into memory before the result is delivered, so a
                    // large image costs its full size in bytes.
                    using var stream = ContentResolver.OpenInputStream(data.Data);
                    using var memory = new MemoryStream();
                    stream.CopyTo(memory);
                    PickImageTaskCompletionSource?.SetResult(new PicturePickerResult { Result = memory.ToArray() });
                }
                else
                {
                    PickImageTaskCompletionSource?.SetResult(null);
                }
            }
            else if (requestCode == SMSRETRIEVERCODE && resultCode == Result.Ok)
            {
                // The consent screen returns the whole SMS; the code popups subscribe to it.
                MessagingCenter.Send(data.GetStringExtra(SmsRetriever.ExtraSmsMessage), $"{MsgCenterMsg.MSG_RECEIVED_OTP}");
            }
        }
    }
}
