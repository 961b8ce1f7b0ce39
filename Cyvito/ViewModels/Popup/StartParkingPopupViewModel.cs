using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Cyvito.ApiModel.Client.Parking;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Popup
{
    public class StartParkingPopupViewModel : PopupViewModel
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

        private string parkingPlace;
        public string ParkingPlace
        {
            get => parkingPlace;
            set
            {
                if (string.Equals(parkingPlace, value, StringComparison.Ordinal))
                {
                    return;
                }
                
                saveCommandCanExecute = false;
                SaveCommand?.ChangeCanExecute();
                SetProperty(ref parkingPlace, value);
                GetPrice();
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

        private ObservableCollection<ListVehicleResponse> vehicles = new ObservableCollection<ListVehicleResponse>();

        public ObservableCollection<ListVehicleResponse> Vehicles
        {
            get { return vehicles; }
            set
            {
                if (object.Equals(Vehicles, value))
                {
                    return;
                }

                vehicles = value;
                OnPropertyChanged(nameof(Vehicles));
            }
        }

        private ListVehicleResponse selectedVehicle;

        public ListVehicleResponse SelectedVehicle
        {
            get => selectedVehicle;
            set
            {
                if (object.Equals(selectedVehicle, value))
                {
                    return;
                }

                saveCommandCanExecute = false;
                SaveCommand?.ChangeCanExecute();
                SetProperty(ref selectedVehicle, value);
                GetPrice();
            }
        }

        private bool saveCommandCanExecute;

        public Command SaveCommand { get; }

        public StartParkingPopupViewModel()
        {
            SaveCommand = new Command(async () => { await SaveHandler(); }, () => saveCommandCanExecute);
        }

        public override async System.Threading.Tasks.Task<bool> Init()
        {
            if (!await base.Init())
            {
                Dismiss();
                return false;
            }

            await ExecuteBackgroundActionAsync(async () =>
            {
                var vehicleResponses = await App.ClientService.ListVehicle();
                if (vehicleResponses != null && vehicleResponses.Count == 0)
                {
                    await App.MessageBox.DisplayAlertAsync(null, "no vehicles found",
                        LocalizationString.Common_Ok);

                    return;
                }

                Vehicles = new ObservableCollection<ListVehicleResponse>(vehicleResponses);
                SelectedVehicle = Vehicles?.Count > 0 ? Vehicles[0] : null;
            });

            if (Vehicles?.Count == 0)
            {
                Dismiss();
                return false;
            }

            return true;
        }

        private async void GetPrice()
        {
            if (string.IsNullOrEmpty(ParkingPlace) || SelectedVehicle == null)
                return;

            try
            {
                PriceStr = "";
                var price = await App.ClientService.GetParkingPrice(SelectedVehicle.VehId, ParkingPlace,
                    (int) ParkingTime.TotalMinutes);

                PriceStr = $"{LocalizationString.Common_Price}: {string.Format("{0:" + App.Auth.RoamingData.CurrencyFormat + "}", price?.Price)}";

                saveCommandCanExecute = true;
                SaveCommand?.ChangeCanExecute();
            }
            catch
            {
            }
        }

        private async Task SaveHandler()
        {
            if (string.IsNullOrEmpty(ParkingPlace) || SelectedVehicle == null)
            {
                return;
            }

            await ExecuteBackgroundActionAsync(async () =>
            {
                await App.ClientService.AddParking((int) ParkingTime.TotalMinutes, ParkingPlace,
                    SelectedVehicle.VehId);

                MessagingCenter.Send(this, $"{MsgCenterMsg.MSG_START_PARKING}");
                Dismiss();
            });
        }
    }
}
