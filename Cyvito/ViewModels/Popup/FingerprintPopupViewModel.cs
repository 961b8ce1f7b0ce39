/*
 * Runs a biometric check with Plugin.Fingerprint when the popup initializes and records the
 * outcome in App.Settings.IsFingerPrint. When a sensor is available it prompts the user, allowing
 * alternative authentication, and broadcasts MSG_FINGERPRINT_COMPLETE through MessagingCenter
 * whatever the result. When permission or an enrolled fingerprint is missing, it clears the flag,
 * broadcasts, asks the user to add a fingerprint and dismisses. Dispose cancels the token given to
 * the prompt, so a pending prompt can be aborted.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.Services;
using Cyvito.ViewModels.Abstract;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Popup
{
    public class FingerprintPopupViewModel : PopupViewModel
    {
        /// <summary>
        /// Token passed to AuthenticateAsync; cancelled and disposed only in Dispose(true).
        /// </summary>
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        /// <summary>
        /// Stops Init from opening a prompt after disposal and keeps the token source from being
        /// cancelled twice.
        /// </summary>
        private bool disposed;

        public FingerprintPopupViewModel()
        {
        }

        public override async Task<bool> Init()
        {
            if (!await base.Init())
            {
                Dismiss(null);
                return false;
            }
            var availability = await CrossFingerprint.Current.GetAvailabilityAsync(true);
            switch (availability)
            {
                case FingerprintAvailability.Available:
                    {
                        // The popup may be disposed while availability is awaited; returning here
                        // avoids using the disposed token.
                        if (disposed) return false;
                        var dialogConfig = new AuthenticationRequestConfiguration(LocalizationString.FingerprintPage_Touch, LocalizationString.FingerprintPage_Touch)
                        {
                            AllowAlternativeAuthentication = true
                        };
                        var result = await CrossFingerprint.Current.AuthenticateAsync(dialogConfig, cts.Token);

                        // A null result, a failed scan or a cancelled prompt all clear the flag
                        // and leave the popup open.
                        if (result != null && result.Authenticated)
                        {
                            App.Settings.IsFingerPrint = true;
                            App.Log.LogEvent(LogEvent.TouchIdAuthEnabled, "Init");
                            Dismiss(null);
                        }
                        else
                        {
                            App.Settings.IsFingerPrint = false;
                        }

                        MessagingCenter.Send(this, $"{MsgCenterMsg.MSG_FINGERPRINT_COMPLETE}");

                        return true;
                    }
                // The completion message is sent before the alert, so listeners hear of it before
                // the user closes the alert.
                case FingerprintAvailability.NoPermission:
                case FingerprintAvailability.NoFingerprint:
                    {
                        App.Settings.IsFingerPrint = false;
                        MessagingCenter.Send(this, $"{MsgCenterMsg.MSG_FINGERPRINT_COMPLETE}");
                        await App.MessageBox.DisplayAlertAsync(null, LocalizationString.FingerprintPage_AddFinger, LocalizationString.Common_Ok);
                        Dismiss(null);
                        return false;
                    }
                // Any other availability dismisses without touching settings or sending the
                // message.
                default:
                    Dismiss(null);
                    return false;
            }
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The base is disposed first. The token is touched only when disposing is true, because
        /// the finalizer path must not use other managed objects. The flag is set on both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposed)
                if (disposing)
                {
                    cts.Cancel();
                    cts.Dispose();
                }

            disposed = true;
        }

        ~FingerprintPopupViewModel()
        {
            Dispose(false);
        }
    }
}
