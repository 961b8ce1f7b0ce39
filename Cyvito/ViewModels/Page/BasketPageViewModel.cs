/*
 * View model for the basket page of a history entry. Init fetches the basket's items and payment
 * sources by the history entry's BskId and replaces both bound collections with the results.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Cyvito.ApiModel.Client;
using Cyvito.ViewModels.Abstract;

namespace Cyvito.ViewModels.Page {
    public class BasketPageViewModel : PageViewModel {
        public ObservableCollection<ListBasketItemResponse> Basket { get => _basket; set { if (Equals(Basket, value)) return; _basket = value; OnPropertyChanged(); } }
        public ObservableCollection<ListBasketSourcesResponse> Sources { get => sources; set { if (Equals(Sources, value)) return; sources = value; OnPropertyChanged(); } }
        ObservableCollection<ListBasketItemResponse> _basket = new ObservableCollection<ListBasketItemResponse>();
        ObservableCollection<ListBasketSourcesResponse> sources = new ObservableCollection<ListBasketSourcesResponse>();
        /// <summary>
        /// Supplies the BskId used for both requests in Init.
        /// </summary>
        HistoryViewModel _historyViewModel;

        public BasketPageViewModel(HistoryViewModel historyViewModel) {
            PageTitle = Resources.LocalizationString.Common_Basket;
            _historyViewModel = historyViewModel;
        }

        public override async Task<bool> Init() {
            if (!await base.Init())
                return false;
            await ExecuteBackgroundActionAsync(
                async () => {
                    // Items and sources are requested one after the other with the same basket id.
                    var basketItems = await App.ClientService.ListBasketItem(_historyViewModel.BskId);
                    var basketSources = await App.ClientService.ListBasketSources(_historyViewModel.BskId);
                    // Whole collections are replaced rather than filled in place, so the setters
                    // raise change notifications.
                    Basket = new ObservableCollection<ListBasketItemResponse>(basketItems);
                    Sources = new ObservableCollection<ListBasketSourcesResponse>(basketSources);
                },
                isExecutingEnabled: false
            );
            // Returns true once base init succeeds, whatever the outcome of the background load.
            return true;
        }
    }
}
