/*
 * Startup view model marked [Offline]. The constructor applies the saved culture and theme, sets
 * the cache application id, and empties all caches when the saved app version differs from the
 * running one. Init then awaits its steps in order: load roaming settings, try to log in if not
 * authorized, refresh reference data when authorized, and finally navigate. First run goes to the
 * tutorial and later runs go home.
 */
using Cyvito.ApiModel.Client;
using Cyvito.Helpers;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.Services;
using MonkeyCache.SQLite;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Cyvito.ViewModels.Page
{
    [Offline]
    public class StartPageViewModel : ViewModels.Abstract.PageViewModel
    {
        public StartPageViewModel()
        {
            CultureHelper.SetCurrentCulture(App.Settings.CurrentCulture);
            App.SetCurrentTheme(App.Settings.CurrentTheme);

            // Falls back to an empty id when the app name is null.
            Barrel.ApplicationId = App.CurrentMobileApp.Name ?? "";

            var currentVersion = AppInfo.Version.ToString();

            // Any mismatch, upgrade or downgrade, clears the caches once, after which the running
            // version is saved.
            if (App.Settings.CurrentVersion != currentVersion)
            {
                CacheService.EmptyAll();
                App.Settings.CurrentVersion = currentVersion;
            }
        }

        public override async Task<bool> Init()
        {
            if (!await base.Init()) return false;

            await ExecuteBackgroundActionAsync(async () => await App.RoamingService.ListSettings(), null, false);

            // Each step is awaited, so this login attempt sees the roaming settings, and the next
            // step sees its result.
            if (!App.Auth.IsAppAuthorized) await ExecuteBackgroundActionAsync(async () => await App.Auth.TryLogin(), null, false);

            if (App.Auth.IsAppAuthorized) await ExecuteBackgroundActionAsync(async () =>
             {
                 var apVersionRes = await App.ClientService.ApVersionGet();
                 // A null response or empty id skips the refresh and keeps the cached data.
                 if (apVersionRes != null && !string.IsNullOrEmpty(apVersionRes.Id))
                 {
                     // Reference data is refetched only when the server's version id changes. The
                     // id is stored only after the data arrives, so a failed fetch is retried on
                     // the next start.
                     if ((App.Settings.ApVersionGetResponse ?? "") != (apVersionRes.Id ?? ""))
                     {
                         var apData = (await App.ClientService.ApDataGet(apVersionRes.Id))?.ToList();
                         // If the data fetch returns null, neither value is stored.
                         if (apData != null)
                         {
                             App.Settings.ApDataGetResponse = apData;
                             App.Settings.ApVersionGetResponse = apVersionRes.Id;
                         }
                     }
                 }
             }, null, false);


            if (App.Settings.IsFirstRun)
            {
                // The flag is cleared before the barcode refresh and navigation run, so the
                // tutorial is not shown again even if either fails.
                App.Settings.IsFirstRun = false;
                // The barcode is refreshed only for an authorized session.
                if (App.Auth.IsAppAuthorized) await App.BarcodeService.RefreshBarcodeAsync();

                await App.Nav.GoToTutorialPage();
            }
            else
            {
                await App.Nav.GoHome();
            }

            return true;
        }
    }
}
