/*
 * Represents one region row in a roaming list, with a bindable name and a delete command. The
 * command asks the user to confirm and then broadcasts a refresh message.
 */
using System;
using System.Windows.Input;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace Cyvito.ViewModels
{
    public class RoamingPageItemViewModel : ViewModelBase
    {
        #region data


        #endregion

        #region properties

        public ICommand DeleteCommand { get; }


        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }


        #endregion

        #region constructor

        public RoamingPageItemViewModel()
        {
            DeleteCommand = new Command(() => Delete());
        }


        #endregion


        #region methods

        /// <summary>
        /// Called fire-and-forget from DeleteCommand, and it removes nothing itself. After Yes it
        /// sends MSG_REFRESH_ROAMING with this item as the sender for subscribers to act on. A No
        /// answer ends it silently.
        /// </summary>
        private async void Delete()
        {
            var buttonClicked = await App.MessageBox.DisplayAlertAsync(LocalizationString.RoamingPage_DeleteRegion, null,
                LocalizationString.Common_Yes, LocalizationString.Common_No);

            if (!buttonClicked)
                return;

            MessagingCenter.Send(this, $"{MsgCenterMsg.MSG_REFRESH_ROAMING}");
        }

        #endregion
    }
}
