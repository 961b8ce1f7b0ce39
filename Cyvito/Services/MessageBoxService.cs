/*
 * Shows alerts, action sheets, prompts and toasts from any thread: each method runs its
 * Xamarin.Forms call through MainThread.InvokeOnMainThreadAsync and awaits the user's answer.
 * Dialogs open on whichever page is Application.Current.MainPage at call time, and toasts go to
 * the IToastMessage implementation supplied by DependencyService. ShowErrorMessage builds a
 * two-step error dialog on top of DisplayAlertAsync, which CacheService uses for API errors.
 */
using Cyvito.Resources;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Cyvito.Services
{
    public class MessageBoxService
    {
        private static Page CurrentMainPage => Application.Current.MainPage;
        public async Task DisplayAlertAsync(string title, string message, string cancel)
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await CurrentMainPage.DisplayAlert(title, message, cancel);
            });
        }

        /// <summary>
        /// Returns true when accept is tapped and false for cancel.
        /// </summary>
        public async Task<bool> DisplayAlertAsync(string title, string message, string accept, string cancel)
        {
            return await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                return await CurrentMainPage.DisplayAlert(title, message, accept, cancel);
            });
        }

        /// <summary>
        /// Returns the text of the tapped button.
        /// </summary>
        public async Task<string> DisplayActionSheetAsync(string title, string cancel, string destruction, params string[] buttons)
        {
            return await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                return await CurrentMainPage.DisplayActionSheet(title, cancel, destruction, buttons);
            });
        }
        public async Task<string> DisplayPromtAsync(string title, string message)
        {
            return await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                return await CurrentMainPage.DisplayPromptAsync(title, message);
            });
        }
        /// <summary>
        /// A maxLength of -1 means no limit. The accept and cancel defaults are fixed English text,
        /// unlike the localized Ok used in ShowErrorMessage.
        /// </summary>
        public async Task<string> DisplayPromtAsync(string title, string message, string accept = "OK", string cancel = "Cancel", string placeholder = null,
                                                    int maxLength = -1, Keyboard keyboard = null, string initialValue = "")
        {
            return await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                return await CurrentMainPage.DisplayPromptAsync(title, message, accept, cancel, placeholder, maxLength, keyboard, initialValue);
            });
        }

        /// <summary>
        /// With neither title2 nor message2, a single Ok alert is shown. Otherwise the first alert
        /// offers Ok and More; More is the cancel button, so a false answer opens the second alert
        /// with title2 and message2.
        /// </summary>
        public async Task ShowErrorMessage(string title1, string message1, string title2 = null, string message2 = null)
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                if (string.IsNullOrEmpty(title2) && string.IsNullOrEmpty(message2))
                {
                    await DisplayAlertAsync(title1, message1, LocalizationString.Common_Ok);
                }
                else
                {
                    var response = await DisplayAlertAsync(title1, message1, LocalizationString.Common_Ok, LocalizationString.Common_More);
                    if (!response)
                    {
                        await DisplayAlertAsync(title2, message2, LocalizationString.Common_Ok);
                    }
                }
            });
        }

        public async Task LongAlert(string message)
        {
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                DependencyService.Get<IToastMessage>().LongAlert(message);
            });
        }

        public async Task ShortAlert(string message)
        {
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                DependencyService.Get<IToastMessage>().ShortAlert(message);
            });
        }
    }
}
