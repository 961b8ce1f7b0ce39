using System;
using System.Threading.Tasks;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Popup
{
    public class ProlongParkingPopupViewModel : PopupViewModel
    {
        private string priceStr;

        public string PriceStr
        {
            get => priceStr;
            set
            {
                if (string.Equals(priceStr, value, StringComparison.Ordinal))
                {
                    return;
                }

                priceStr = value;
                OnPropertyChanged(nameof(PriceStr));
            }
        }

        private TimeSpan parkingTime = TimeSpan.FromSeconds(1);

        public TimeSpan ParkingTime
        {
            get => parkingTime;
            set
            {
                if (TimeSpan.Equals(parkingTime, value))
                {
                    return;
                }

                saveCommandCanExecute = false;
                SaveCommand?.ChangeCanExecute();
                SetProperty(ref parkingTime, value);
                GetPrice();
            }
        }

        private bool saveCommandCanExecute;

        public Command SaveCommand { get; }

        private int prkId;

        public int PrkId
        {
            get => prkId;
            set
            {
                if (prkId == value)
                {
                    return;
                }

                prkId = value;
                OnPropertyChanged(nameof(PrkId));
            }
        }

        public ProlongParkingPopupViewModel(int prkId)
        {
            SaveCommand = new Command(async () => { await SaveHandler(); }, () => saveCommandCanExecute);
            
            PrkId = prkId;
            
            GetPrice();
        }

        private async void GetPrice()
        {
            if ((int) ParkingTime.TotalMinutes == 0)
                return;

            try
            {
                PriceStr = "";
                var price = await App.ClientService.GetParkingProlongPrice(PrkId,
                    (int) ParkingTime.TotalMinutes);

                PriceStr =
                    $"{LocalizationString.Common_Price}: {string.Format("{0:" + App.Auth.RoamingData.CurrencyFormat + "}", price?.Price)}";

                saveCommandCanExecute = true;
                SaveCommand?.ChangeCanExecute();
            }
            catch
            {
            }
        }

        private async Task SaveHandler()
        {
            if ((int) ParkingTime.TotalMinutes == 0)
            {
                return;
            }

            await ExecuteBackgroundActionAsync(async () =>
            {
                await App.ClientService.SetParkingProlong(PrkId, (int) ParkingTime.TotalMinutes);

                MessagingCenter.Send(this, $"{MsgCenterMsg.MSG_START_PARKING}");
                Dismiss();
            });
        }
    }
}
