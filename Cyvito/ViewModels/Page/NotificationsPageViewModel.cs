/*
 * Lists the push notifications sent to this installation and opens the first web address found in
 * a notification's text when the user picks it. After the base setup succeeds, Init loads the
 * history from the client service, keyed by the install id from settings. A failed background load
 * makes Init return false.
 */
namespace Cyvito.ViewModels.Page
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Cyvito.ApiModel.Client;
    using Cyvito.Helpers;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class NotificationsPageViewModel : Abstract.PageViewModel
    {
        private ObservableCollection<NotificationViewModel> items = new ObservableCollection<NotificationViewModel>();
        private ICommand itemSelect;

        /// <summary>
        /// The select command is created once here; each selection runs SelectNotificationItem with
        /// the chosen item.
        /// </summary>
        public NotificationsPageViewModel()
        {
            this.PageTitle = Resources.LocalizationString.NotificationsPage_Title;
            this.ItemSelect = new Command<NotificationViewModel>(async vm =>
            {
                await this.SelectNotificationItem(vm);
            });
        }

        public ObservableCollection<NotificationViewModel> Items
        {
            get
            {
                return this.items;
            }

            set
            {
                if (object.Equals(this.Items, value))
                {
                    return;
                }

                this.items = value;
                this.OnPropertyChanged(nameof(this.Items));
            }
        }

        public ICommand ItemSelect
        {
            get
            {
                return this.itemSelect;
            }

            set
            {
                if (object.Equals(this.itemSelect, value))
                {
                    return;
                }

                this.itemSelect = value;
                this.OnPropertyChanged(nameof(this.ItemSelect));
            }
        }

        public override async Task<bool> Init()
        {
            if (await base.Init() == false)
            {
                return false;
            }

            // The whole list is mapped first and then assigned as one new collection, so bindings
            // see a single Items change instead of one per notification.
            if (await this.ExecuteBackgroundActionAsync(async () =>
            {
                var notificationList = new List<ListPushHistoryResponse>(await App.ClientService.ListPushHistory(App.Settings.InstallId));

                var notifications = new List<NotificationViewModel>();

                foreach (var notification in notificationList)
                {
                    // Only the message text and the send time of each response are carried over
                    // into the item view model.
                    notifications.Add(new NotificationViewModel
                    {
                        Text = notification.MsgText,
                        Date = notification.SendTime
                    });
                }

                this.Items = new ObservableCollection<NotificationViewModel>(notifications);
            }) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Searches the notification text for addresses and opens only the first one through the
        /// system launcher. If the text holds no address, nothing happens.
        /// </summary>
        private async Task SelectNotificationItem(NotificationViewModel vm)
        {
            var url = UrlHelper.GetUrls(vm.Text).FirstOrDefault();
            if (url != null)
            {
                await Launcher.OpenAsync(url);
            }
        }
    }
}
