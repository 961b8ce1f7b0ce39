/*
 * Popup base class that ties a PopupViewModel from BindingContext to the popup's life. On opening,
 * it subscribes to the App start, sleep and resume messages, passes them to the view model, hooks
 * the view model's DismissEvent and calls OnPageAppearing. On dismissal it undoes the hook, calls
 * OnPageDisappearing, disposes the view model and removes the subscriptions. When the view model
 * raises DismissEvent, the popup closes and hands back that event's result.
 */
using System;
using System.Collections.Generic;
using Cyvito.Models;
using Cyvito.ViewModels.Abstract;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Pages.Abstract
{
    public partial class CustomPopup
    {
        PopupViewModel ViewModel => (PopupViewModel)BindingContext;
        /// <summary>
        /// Last four hex digits of a new GUID; unlike the page version, it has no type-name prefix.
        /// </summary>
        protected string InstanceName = Guid.NewGuid().ToString().Substring(32, 4);

        /// <summary>
        /// Exposes the children of the XAML-defined MainContentView, so derived popups can add
        /// their own views.
        /// </summary>
        public IList<View> PageContent => MainContentView.Children;

        readonly object lockObj = new object();

        public CustomPopup()
        {
            InitializeComponent();
            // Tapping outside closes the popup; the LightDismiss override below disposes the view
            // model first.
            IsLightDismissEnabled = true;
            Opened += OpenedHandler;
            Dismissed += DismissedHandler;
        }

        protected override void LightDismiss()
        {
            ViewModel?.Dispose();
            base.LightDismiss();
        }
        
        async void OpenedHandler(object sender, PopupOpenedEventArgs e)
        {
            lock (lockObj)
            {
                // Clearing first keeps one handler per message if Opened is raised again for this
                // instance.
                MessagingCenter.Unsubscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONSTART}");
                MessagingCenter.Unsubscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONSLEEP}");
                MessagingCenter.Unsubscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONRESUME}");
                MessagingCenter.Subscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONSTART}", async _ =>
                {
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
            if (ViewModel != null) 
            {
                // Removed again in DismissedHandler, so the view model's event stops pointing at a
                // closed popup.
                ViewModel.DismissEvent += DismissHandler;
                await ViewModel.OnPageAppearing();
            }
        }
        async void DismissedHandler(object sender, PopupDismissedEventArgs e)
        {
            if (ViewModel != null)
            {
                // Unhooked before disposal, so a later DismissEvent does not call Dismiss on a
                // popup that is already closed.
                ViewModel.DismissEvent -= DismissHandler;
                await ViewModel.OnPageDisappearing();
                // A dismissed popup is done with, as a popped page is.
                ViewModel.Dispose();
            }
            // Runs whether or not a view model was bound.
            lock (lockObj)
            {
                MessagingCenter.Unsubscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONSTART}");
                MessagingCenter.Unsubscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONSLEEP}");
                MessagingCenter.Unsubscribe<App>(this,$"{MsgCenterMsg.MSG_APP_ONRESUME}");
            }
        }
        
        void DismissHandler(PopupViewModel sender, PopupDismissEventArgs e)
        {
            // Closes the popup and passes e.Result as its result to the code awaiting it.
            Dismiss(e.Result);
        }
    }
}
