/*
 * Holds one operation-history entry for binding. Each stored value has a setter that skips equal
 * values, and the computed properties (DisplayDate, DisplayAmount, IsTopup, IsWriteOff,
 * IsContextMenuVisible) are re-announced by the setters of the values they read. GetContextMenu
 * builds the list of actions from HasTicket, ReceiptLink, ReceiptAvl and BskId.
 * IsContextMenuVisible and the command created in the constructor both call it, so the menu
 * offered and the menu acted on follow the same rules. The command shows that list in an action
 * sheet and routes the chosen label to navigation, the system launcher or an error message.
 */
using System;
using System.Net.Http;
using System.Text;
using System.ComponentModel;
using System.Windows.Input;
using Refit;
using Xamarin.Essentials;
using Cyvito.ViewModels.Abstract;
using Cyvito.Resources;
using OperationType = Cyvito.ViewModels.OperationType;

namespace Cyvito.ViewModels
{
    public class HistoryViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once in the constructor; the setter still notifies, so a replacement command reaches
        /// bound views.
        /// </summary>
        private ICommand _contextCommand;
        private short _feedbackStatus;
        private int _id;
        private DateTime _date;
        private DateTime _operationLocalTime;
        private int _operationOffsetMinutes;
        private OperationType _operationType;
        private string _description;
        private decimal _amount;
        private string _descriptionWithAmount;
        private string _receiptLink;
        private int _trnId;
        private bool _isDeferred;
        private bool _hasTicket;
        private int _bskId;
        private bool _receiptAvl;

        public ICommand ContextCommand
        {
            get => _contextCommand;
            set
            {
                // Equals on an ICommand compares references unless the command type overrides it,
                // so assigning the same instance again raises nothing.
                if (Equals(_contextCommand, value))
                    return;
                _contextCommand = value;
                OnPropertyChanged(nameof(ContextCommand));
            }
        }

        public short FeedbackStatus
        {
            get => _feedbackStatus;
            set
            {
                if (_feedbackStatus == value)
                    return;
                _feedbackStatus = value;
                OnPropertyChanged(nameof(FeedbackStatus));
            }
        }

        public int Id
        {
            get => _id;
            set
            {
                if (_id == value)
                    return;
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public DateTime Date
        {
            get => _date;
            set
            {
                // DateTime equality compares ticks only, so a value that differs just in Kind is
                // treated as unchanged and raises no notification.
                if (Equals(_date, value))
                    return;
                _date = value;
                OnPropertyChanged(nameof(Date));
            }
        }

        public DateTime OperationLocalTime
        {
            get => _operationLocalTime;
            set
            {
                if (Equals(_operationLocalTime, value))
                    return;
                _operationLocalTime = value;
                // DisplayDate reads this value, so it is re-announced here; the Date property does
                // not feed DisplayDate.
                OnPropertyChanged(nameof(DisplayDate));
                OnPropertyChanged(nameof(OperationLocalTime));
            }
        }
        public int OperationOffsetMinutes
        {
            get => _operationOffsetMinutes;
            set
            {
                if (_operationOffsetMinutes == value)
                    return;
                _operationOffsetMinutes = value;
                OnPropertyChanged(nameof(OperationOffsetMinutes));
            }
        }
        public OperationType OperationType
        {
            get => _operationType;
            set
            {
                if (_operationType == value)
                    return;
                _operationType = value;
                // IsTopup, IsWriteOff and DisplayAmount all read the operation type, so each is
                // re-announced here; otherwise the sign beside the amount would go stale.
                OnPropertyChanged(nameof(IsTopup));
                OnPropertyChanged(nameof(DisplayAmount));
                OnPropertyChanged(nameof(IsWriteOff));
                OnPropertyChanged(nameof(OperationType));
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                // Ordinal comparison means a change in letter case alone counts as a new value and
                // notifies.
                if (string.Equals(_description, value, StringComparison.Ordinal))
                    return;
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public decimal Amount
        {
            get => _amount;
            set
            {
                if (Equals(_amount, value))
                    return;
                _amount = value;
                // DisplayAmount embeds the amount, so it is re-announced with it.
                OnPropertyChanged(nameof(DisplayAmount));
                OnPropertyChanged(nameof(Amount));
            }
        }

        public string DescriptionWithAmount
        {
            get => _descriptionWithAmount;
            set
            {
                if (string.Equals(_descriptionWithAmount, value, StringComparison.Ordinal))
                    return;
                _descriptionWithAmount = value;
                OnPropertyChanged(nameof(DescriptionWithAmount));
            }
        }
        public string ReceiptLink
        {
            get => _receiptLink;
            set
            {
                if (string.Equals(_receiptLink, value, StringComparison.Ordinal))
                    return;
                _receiptLink = value;
                // The receipt link is one of the inputs of GetContextMenu, so menu visibility is
                // re-announced; the HasTicket, BskId and ReceiptAvl setters do the same.
                OnPropertyChanged(nameof(IsContextMenuVisible));
                OnPropertyChanged(nameof(ReceiptLink));
            }
        }

        public int TrnId
        {
            get => _trnId;
            set
            {
                if (_trnId == value)
                    return;
                _trnId = value;
                OnPropertyChanged(nameof(TrnId));
            }
        }

        /// <summary>
        /// True when at least one action applies; the full list is rebuilt on every read.
        /// </summary>
        public bool IsContextMenuVisible => GetContextMenu().Count > 0;

        public bool IsTopup => OperationType == OperationType.Topup;

        public bool IsWriteOff => OperationType == OperationType.WriteOff;

        public bool IsDeferred
        {
            get => _isDeferred;
            set
            {
                if (_isDeferred == value)
                    return;
                _isDeferred = value;
                OnPropertyChanged(nameof(IsDeferred));
            }
        }

        public bool HasTicket
        {
            get => _hasTicket;
            set
            {
                if (_hasTicket == value)
                    return;
                _hasTicket = value;
                OnPropertyChanged(nameof(IsContextMenuVisible));
                OnPropertyChanged(nameof(HasTicket));
            }
        }

        public int BskId
        {
            get => _bskId;
            set
            {
                if (_bskId == value)
                    return;
                _bskId = value;
                OnPropertyChanged(nameof(IsContextMenuVisible));
                OnPropertyChanged(nameof(BskId));
            }
        }

        public bool ReceiptAvl
        {
            get => _receiptAvl;
            set
            {
                if (_receiptAvl == value)
                    return;
                _receiptAvl = value;
                OnPropertyChanged(nameof(IsContextMenuVisible));
                OnPropertyChanged(nameof(ReceiptAvl));
            }
        }

        /// <summary>
        /// An unset DateTime equals MinValue and shows as an empty string instead of a meaningless
        /// date; any other value uses "g", the short date and short time of the current culture.
        /// </summary>
        public string DisplayDate => OperationLocalTime <= DateTime.MinValue ? "" : string.Format("{0:g}", OperationLocalTime);

        public string DisplayAmount
        {
            get
            {
                // The sign comes from the operation type: a top-up gets "+", a write-off gets "-",
                // and any other type gets no sign. For example, a top-up of 150.5 yields "+150.5"
                // followed by the fixed currency suffix, with the decimal separator of the current
                // culture.
                var sb = new StringBuilder();
                if (IsTopup)
                    sb.Append("+");
                if (IsWriteOff)
                    sb.Append("-");
                sb.Append(string.Format("{0} Р", Amount));

                return sb.ToString();
            }
        }

        public HistoryViewModel()
        {
            // The async lambda runs on each execution; only the receipt branch catches errors.
            ContextCommand = new Xamarin.Forms.Command(async () =>
            {
                var menus = GetContextMenu();
                // The chosen text is compared against the localized labels below; choosing cancel
                // or dismissing the sheet matches no branch, so nothing happens.
                var selected = await App.MessageBox.DisplayActionSheetAsync(null, LocalizationString.Common_Cancel, null, menus.ToArray());
                if (selected == LocalizationString.HistoryPage_Context_Ticket)
                {
                    // Navigation to ticket details happens only while HasTicket is true at the
                    // moment of selection.
                    if (HasTicket)
                        await App.Nav.GoToTicketDetailsPage(this);
                }
                else if (selected == LocalizationString.HistoryPage_Context_BankTicket)
                {
                    try
                    {
                        // A stored receipt link takes priority; only when it is empty does
                        // ReceiptAvl lead to a URL that the client service builds from TrnId.
                        if (!String.IsNullOrEmpty(ReceiptLink))
                            await Launcher.OpenAsync(ReceiptLink);
                        else if (ReceiptAvl)
                            await Launcher.OpenAsync(App.ClientService.GetReceiptUrl(TrnId));
                    }
                    catch (ApiException ex)
                    {
                        // Passes the exception type name, its message and its full string form to
                        // the message box; only ApiException is handled here, and other exception
                        // types leave the handler.
                        await App.MessageBox.ShowErrorMessage(ex.GetType().Name ?? "", ex.Message ?? "", null, string.Format("{0}", ex));
                    }
                }
                else if (selected == LocalizationString.HistoryPage_Context_Feedback)
                    await App.Nav.GoToTicketFeedbackPage(this);
                else if (selected == LocalizationString.Common_Basket)
                    await App.Nav.GoToBasketPage(this);
            });
        }

        /// <summary>
        /// Entries appear in the order ticket, bank receipt, feedback, basket; ticket and feedback
        /// both depend on HasTicket, so they appear together. Example: HasTicket true, ReceiptLink
        /// empty, ReceiptAvl false and BskId 5 give ticket, feedback and basket. With all inputs
        /// unset the list is empty and IsContextMenuVisible is false.
        /// </summary>
        private System.Collections.Generic.List<string> GetContextMenu()
        {
            var menus = new System.Collections.Generic.List<string>();
            if (HasTicket)
                menus.Add(LocalizationString.HistoryPage_Context_Ticket);
            if (!String.IsNullOrEmpty(ReceiptLink) || ReceiptAvl)
                menus.Add(LocalizationString.HistoryPage_Context_BankTicket);
            if (HasTicket)
                menus.Add(LocalizationString.HistoryPage_Context_Feedback);
            // Only positive basket ids count; zero or a negative id leaves the basket entry out.
            if (BskId > 0)
                menus.Add(LocalizationString.Common_Basket);
            return menus;
        }
    }
}
