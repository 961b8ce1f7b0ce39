/*
 * Base page that drives a PageViewModel, taken from BindingContext, from the page's lifecycle.
 * While the page is shown, it listens for the app start, sleep and resume messages from App and
 * passes them to the view model as appearing or disappearing calls. Leaving the page drops those
 * subscriptions. When a view model is bound, back presses go to its GoBackCommand.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Cyvito.Models;

namespace Cyvito.Pages.Abstract
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomContentPage : ContentPage
    {
        protected string InstanceName;

        /// <summary>
        /// The cast throws InvalidCastException if BindingContext holds a non-null object that is
        /// not a PageViewModel; a null context gives null, which every caller checks.
        /// </summary>
        PageViewModel ViewModel => (PageViewModel)BindingContext;

        /// <summary>
        /// Serializes the unsubscribe and subscribe blocks of OnAppearing and OnDisappearing.
        /// </summary>
        readonly object lockObj = new object();

        public CustomContentPage()
        {
            // The default GUID string has 36 characters, so Substring(32, 4) takes its last four
            // hex digits, giving names such as "TestPage-1a2b".
            InstanceName = $"{GetType().Name}-{Guid.NewGuid().ToString().Substring(32, 4)}";
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            lock (lockObj)
            {
                // Unsubscribing first means a page that appears twice without disappearing holds
                // one handler per message, not two, so OnPageAppearing is not called twice per
                // message.
                MessagingCenter.Unsubscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONSTART}");
                MessagingCenter.Unsubscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONSLEEP}");
                MessagingCenter.Unsubscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONRESUME}");
                MessagingCenter.Subscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONSTART}", async _ =>
                {
                    // BindingContext is read once, so the null check and the call act on the same
                    // object.
                    var vm = ViewModel;
                    if (vm != null) await vm.OnPageAppearing();
                });
                MessagingCenter.Subscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONSLEEP}", async _ =>
                {
                    var vm = ViewModel;
                    if (vm != null) await vm.OnPageDisappearing();
                });
                MessagingCenter.Subscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONRESUME}", async _ =>
                {
                    var vm = ViewModel;
                    if (vm != null) await vm.OnPageAppearing();
                });
            }
            // Runs after the subscriptions are in place.
            if (ViewModel != null) await ViewModel.OnPageAppearing();
        }
        
        protected override async void OnDisappearing()
        {
            // The view model is told before the subscriptions are removed and before
            // base.OnDisappearing runs.
            if (ViewModel != null) await ViewModel.OnPageDisappearing();
            lock (lockObj)
            {
                MessagingCenter.Unsubscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONSTART}");
                MessagingCenter.Unsubscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONSLEEP}");
                MessagingCenter.Unsubscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONRESUME}");
            }
            base.OnDisappearing();
        }
        
        protected override bool OnBackButtonPressed()
        {
            // With no view model bound, the platform default back behaviour applies.
            if (ViewModel == null) return base.OnBackButtonPressed();
            ViewModel.GoBackCommand.Execute(this);
            // Returning true marks the press as handled, so the platform does not pop the page
            // itself and navigation is left to GoBackCommand.
            return true;
        }

        /// <summary>
        /// Gives subclasses the default back behaviour that the override above bypasses.
        /// </summary>
        protected bool ContentPageOnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }
    }
}
