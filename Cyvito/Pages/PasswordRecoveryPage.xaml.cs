/*
 * Page code-behind that, when its completion event fires, runs the bound view model's password
 * recovery command if the form is valid.
 */
using Cyvito.Pages.Abstract;
using Cyvito.ViewModels.Page;
using System;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordRecoveryPage : MainTemplatePage
    {
        public PasswordRecoveryPage()
        {
            InitializeComponent();
        }

        private void CompleteEvent_Handler(object sender, EventArgs e) {
            
            // The as-cast gives null for an unset or different BindingContext, so the checks below
            // skip the command instead of throwing.
            PasswordRecoveryPageViewModel viewModel = BindingContext as PasswordRecoveryPageViewModel;
            if (viewModel != null && viewModel.RecoverPassword != null && viewModel.IsFormValid) {
                viewModel.RecoverPassword.Execute(null);
            }
        }
    }
}
