/*
 * Xamarin.Forms popup whose completion event runs the view model's FinishRegistration command, but
 * only when it is bound, non-null and allows execution.
 */
using System;

using Cyvito.Pages.Abstract;

using Xamarin.Forms.Xaml;

namespace Cyvito.Pages.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinishRegistrationPopup : CustomPopup
    {
        public FinishRegistrationPopup () => InitializeComponent ();

        private void CompleteEvent_Handler (object sender, EventArgs e)
        {
            var bindingContext = BindingContext as ViewModels.Popup.FinishRegistrationPopupViewModel;
            // A binding context of any other type casts to null, so the event is silently ignored.
            if (bindingContext is { FinishRegistration: { } } &&
                bindingContext.FinishRegistration.CanExecute (null))
            {
                bindingContext.FinishRegistration.Execute (null);
            }
        }
    }
}
