/*
 * Backs a popup for registering a vehicle. Init loads vehicle categories from the client service,
 * fills VehTypes and preselects the first one. SaveCommand then sends the entered registration
 * number with the chosen category's VehType. SelectedType stays null until categories arrive, and
 * SaveHandler does nothing without it, so Init has to finish before a save can succeed. After a
 * successful add, the popup sends a MessagingCenter message from this instance and dismisses
 * itself.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Cyvito.ApiModel.Client.Parking;

namespace Cyvito.ViewModels.Popup
{
    public class AddVehiclePopupViewModel : PopupViewModel
    {
        // PROPERTIES
        private string _regNum;
        /// <summary>
        /// Starts as an empty collection rather than null, so the Count == 0 check in Init
        /// dismisses the popup when the category load returns early without replacing it.
        /// </summary>
        private ObservableCollection<ListVehTypeResponse> _vehTypes = new ObservableCollection<ListVehTypeResponse>();
        private ListVehTypeResponse _selectedType;

        public string RegNum
        {
            get
            {
                return _regNum;
            }

            set
            {
                if (string.Equals(_regNum, value, StringComparison.Ordinal))
                    return;
                _regNum = value;
                OnPropertyChanged(nameof(RegNum));
            }
        }

        public ObservableCollection<ListVehTypeResponse> VehTypes
        {
            get
            {
                return _vehTypes;
            }

            set
            {
                if (Equals(VehTypes, value))
                    return;
                _vehTypes = value;
                OnPropertyChanged(nameof(VehTypes));
            }
        }

        public ListVehTypeResponse SelectedType
        {
            get
            {
                return _selectedType;
            }

            set
            {
                if (Equals(_selectedType, value))
                    return;
                _selectedType = value;
                OnPropertyChanged(nameof(SelectedType));
            }
        }


        // COMMANDS

        public ICommand SaveCommand { get; }



        // CONSTRUCTOR
        public AddVehiclePopupViewModel() : base()
        {
            SaveCommand = new Command(
                execute: async () => await SaveHandler()
                );
        }



        // INIT
        public override async Task<bool> Init()
        {
            if (!(await base.Init()))
            {
                Dismiss(null);
                return false;
            }

            await ExecuteBackgroundActionAsync(async () =>
            {
                var types = await App.ClientService.ListVehType();
                // An empty list shows an alert and returns before VehTypes is replaced. VehTypes
                // stays empty, so the check after the background action dismisses the popup.
                if (types != null && types.Count == 0)
                {
                    await App.MessageBox.DisplayAlertAsync(
                    null,
                    "no categories found",
                    LocalizationString.Common_Ok
                    );
                    return;
                }
                VehTypes = new ObservableCollection<ListVehTypeResponse>(types);
                // Preselects the first category so the user can save without picking one.
                SelectedType = (VehTypes?.Count > 0) ? VehTypes[0] : null;
            });

            if(VehTypes?.Count == 0)
            {
                Dismiss(null);
                return false;
            }
            return true;
        }



        // POPUP SERVICE

        private async Task SaveHandler()
        {
            // Saving is skipped silently when the registration number is null or empty or no
            // category is chosen.
            if (!string.IsNullOrEmpty(RegNum) && SelectedType != null)
            { 
                await ExecuteBackgroundActionAsync(async () =>
                {
                    await App.ClientService.AddVehicle(RegNum, SelectedType.VehType);

                    // Sent only after AddVehicle completes inside the background action, so the
                    // notification always follows the server call.
                    MessagingCenter.Send(this, $"{MsgCenterMsg.MSG_ADD_VEHICLE}");

                    Dismiss(null);
                });
            }
        }

    }
}
