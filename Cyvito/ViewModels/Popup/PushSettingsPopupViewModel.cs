/*
 * Shows the notification settings popup: Init loads the list from ListNotice, sorted by Name, and
 * each change the view reports through the command is sent to SetNotice at once as a single
 * NoticeRequest, with no batching or save step. CancelCommand only dismisses, so changes already
 * sent stay in effect.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Cyvito.ApiModel.Client;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Popup
{
    public class PushSettingsPopupViewModel : PopupViewModel
    {
        private List<NoticeRequest> items;

        public List<NoticeRequest> Items
        {
            get { return items; }
            set
            {
                // Compares against the Items property, which returns the same field.
                if (object.Equals(Items, value))
                {
                    return;
                }

                items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        private ICommand notificationSettingsChangedCommand;

        public ICommand NotificationSettingsChangedCommand
        {
            get { return notificationSettingsChangedCommand; }
            set
            {
                if (object.Equals(notificationSettingsChangedCommand, value))
                {
                    return;
                }

                notificationSettingsChangedCommand = value;
                OnPropertyChanged(nameof(NotificationSettingsChangedCommand));
            }
        }

        private ICommand cancelCommand;

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
            set
            {
                if (object.Equals(cancelCommand, value))
                {
                    return;
                }

                cancelCommand = value;
                OnPropertyChanged(nameof(CancelCommand));
            }
        }

        public PushSettingsPopupViewModel()
        {
            PageTitle = Resources.LocalizationString.NotificationsPage_Title;
            // The view passes the changed NoticeRequest as the command parameter.
            NotificationSettingsChangedCommand =
                new Command<NoticeRequest>(x => NotificationSettingsChangedCommandHandler(x));
            CancelCommand = new Command(Dismiss);
        }

        public override async System.Threading.Tasks.Task<bool> Init()
        {
            if (!await base.Init())
            {
                Dismiss();
                return false;
            }

            // Init returns whatever ExecuteBackgroundActionAsync returns, and Dismiss is handed to
            // it as a second action.
            return await ExecuteBackgroundActionAsync(async () =>
            {
                var result = await App.ClientService.ListNotice();
                // OrderBy is a stable sort, so entries with equal names keep the order the server
                // returned.
                Items = result.OrderBy(x => x.Name)
                    .ToList();
            }, () => Dismiss());
        }

        /// <summary>
        /// Async void, so each change runs independently; several quick toggles send several
        /// separate SetNotice calls.
        /// </summary>
        private async void NotificationSettingsChangedCommandHandler(NoticeRequest noticeRequest)
        {
            await ExecuteBackgroundActionAsync(async () =>
            {
                await App.ClientService.SetNotice(noticeRequest);
            });
        }
    }
}
