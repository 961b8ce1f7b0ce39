/*
 * Lets the user submit the password popup from the keyboard: completing an entry runs the bound
 * view model's update command when that command can execute.
 */
using System;
using Cyvito.Models;
using Cyvito.Pages.Abstract;
using Cyvito.ViewModels.Popup;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages.Popup
{
    [Auth]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPopup : CustomPopup
    {
        public ChangePasswordPopup()
        {
            InitializeComponent();
        }

        private void Entry_Completed(object sender, EventArgs e)
        {
            // Any other binding context casts to null, so nothing runs.
            var viewModel = BindingContext as ChangePasswordPopupViewModel;
            if (viewModel?.UpdateAccountCommand != null)
            {
                // Checking CanExecute first keeps entry completion from running a disabled
                // command.
                if (viewModel.UpdateAccountCommand.CanExecute(null))
                {
                    viewModel.UpdateAccountCommand.Execute(null);
                }
            }
        }
    }
}
