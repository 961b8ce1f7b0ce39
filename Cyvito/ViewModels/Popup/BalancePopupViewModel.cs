/*
 * Shows the client's balances in a popup. Init fetches the main balance and, when
 * App.ClientBonusAvl is set, the bonus funds, and turns each into a BalanceViewModel row. The main
 * balance is always the first row and uses the same value for Amount and MoneyAmount. Bonus rows
 * follow in the order the service returns them. Items is replaced as a whole rather than appended
 * to, so the bound list refreshes once, and OkCommand only dismisses the popup.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Linq;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using System.Collections.Generic;
using Cyvito.ApiModel.Client;

namespace Cyvito.ViewModels.Popup
{
    public class BalancePopupViewModel : PopupViewModel
    {
        ObservableCollection<BalanceViewModel> _items = new ObservableCollection<BalanceViewModel>();
        public ObservableCollection<BalanceViewModel> Items
        {
            get
            {
                return _items;
            }

            set
            {
                if (Equals(Items, value))
                    return;

                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public ICommand OkCommand { get; }

        public BalancePopupViewModel() : base()
        {
            PageTitle = LocalizationString.Common_Balance;

            OkCommand = new Command(
                execute: () => Dismiss(null)
                );
        }

        public override async System.Threading.Tasks.Task<bool> Init()
        {
            if (!(await base.Init()))
            {
                Dismiss(null);
                return false;
            }

            // The boolean result of the background action becomes the result of Init, and
            // Dismiss(null) is handed over as its second callback.
            return await ExecuteBackgroundActionAsync(async () =>
            {
                var balanceResponse = await App.ClientService.GetBalance();

                var items = new List<BalanceViewModel> {
                    new BalanceViewModel
                    {
                        Name = LocalizationString.Common_Balance,
                        Amount = balanceResponse,
                        MoneyAmount =  balanceResponse,
                    }
                };

                if (App.ClientBonusAvl)
                {
                    var bonusFunds = await App.ClientService.ListBonusFunds();

                    // A null or empty bonus list leaves just the main balance row.
                    if (bonusFunds != null && bonusFunds.Count > 0)
                    {
                        items.AddRange(bonusFunds.Select(x => new BalanceViewModel
                        {
                            Id = x.BsId,
                            Name = x.BsName,
                            Amount = x.BonusAmount,
                            MoneyAmount = x.MoneyAmount,
                        }));
                    }
                }

                Items = new ObservableCollection<BalanceViewModel>(items);

            }, () => Dismiss(null));
        }
    }
}
