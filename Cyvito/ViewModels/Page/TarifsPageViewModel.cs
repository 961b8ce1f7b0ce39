/*
 * View model for the tariff list. Init fetches the tariff passes inside a background action,
 * assigns them to Items and returns that action's result.
 */
using Cyvito.ApiModel.Client;
using Cyvito.Helpers;
using Cyvito.Resources;
using Cyvito.Services;
using MonkeyCache.SQLite;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Cyvito.ViewModels.Page
{
    public class TarifsPageViewModel : ViewModels.Abstract.PageViewModel
    {
        /// <summary>
        /// Raises PropertyChanged only when the new list differs by Equals.
        /// </summary>
        public ListTariff Items { get=>items; set { if (Equals(items, value)) return; items = value; OnPropertyChanged(); } }

        ListTariff items;

        public TarifsPageViewModel()
        {
            
        }

        public override async Task<bool> Init()
        {
            if (!await base.Init()) return false;

            return await ExecuteBackgroundActionAsync(async () => Items = await App.ClientService.ListTariffPass(), null, false);
        }

    }
}
