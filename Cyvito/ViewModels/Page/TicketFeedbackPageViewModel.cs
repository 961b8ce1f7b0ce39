/*
 * Shows one transaction's summary and lets the user rate it with an optional comment, or displays
 * a rating given earlier. Init copies display text from the history entry passed to the
 * constructor and asks the client service for existing feedback. A positive stored rating fills
 * the form and marks it as sent. SubmitFeedback refuses a zero rating; otherwise it sends the
 * text, transaction id and rating, and marks the feedback as sent on success. CancelFeedback asks
 * for confirmation before leaving the page.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.ApiClient.Abstract;
using Cyvito.ApiModel.Client;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Page
{
    public class TicketFeedbackPageViewModel : PageViewModel
    {
        /// <summary>
        /// The history entry given to the constructor. Its TrnId keys every service call in this
        /// class, so it must not be null when Init or submit runs.
        /// </summary>
        HistoryViewModel _historyViewModel;

        #region PROPERTIES

        private ICommand _submitFeedback;
        public ICommand SubmitFeedback
        {
            get { return _submitFeedback; }
            set
            {
                if (Equals(_submitFeedback, value))
                {
                    return;
                }
                _submitFeedback = value;
                OnPropertyChanged();
            }
        }

        private ICommand _cancelFeedback;
        public ICommand CancelFeedback
        {
            get { return _cancelFeedback; }
            set
            {
                if (Equals(_cancelFeedback, value))
                {
                    return;
                }
                _cancelFeedback = value;
                OnPropertyChanged();
            }
        }

        private string _displayDate;
        /// <summary>
        /// Displayed date
        /// </summary>
        public string DisplayDate
        {
            get => _displayDate;
            set
            {
                if (string.Equals(_displayDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                _displayDate = value;
                OnPropertyChanged();
            }
        }

        private string _description;
        /// <summary>
        /// Product details
        /// </summary>
        public string Description
        {
            get => _description;
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal))
                {
                    return;
                }
                _description = value;
                OnPropertyChanged();
            }
        }

        private string _descriptionWithAmount;
        /// <summary>
        /// Product details and amount
        /// </summary>
        public string DescriptionWithAmount
        {
            get => _descriptionWithAmount;
            set
            {
                if (string.Equals(_descriptionWithAmount, value, StringComparison.Ordinal))
                {
                    return;
                }
                _descriptionWithAmount = value;
                OnPropertyChanged();
            }
        }


        private string _feedbackText;
        /// <summary>
        /// Feedback text
        /// </summary>
        public string FeedbackText
        {
            get => _feedbackText;
            set
            {
                if (string.Equals(_feedbackText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _feedbackText = value;
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Zero means no rating has been chosen, and SubmitHandler rejects it with an alert. Init
        /// sets this only from a stored rating above zero.
        /// </summary>
        private int _feedbackValue;
        /// <summary>
        /// Feedback value 1-5
        /// </summary>
        public int FeedbackValue
        {
            get => _feedbackValue;
            set
            {
                if (_feedbackValue == value)
                {
                    return;
                }
                _feedbackValue = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Set to true by Init when a stored rating exists and by SubmitHandler after a successful
        /// send; nothing in this class sets it back to false.
        /// </summary>
        private bool _feedbackIsSent;
        public bool FeedbackIsSent
        {
            get => _feedbackIsSent;
            set
            {
                if (_feedbackIsSent == value)
                {
                    return;
                }
                _feedbackIsSent = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #region CTOR
        public TicketFeedbackPageViewModel(HistoryViewModel historyViewModel)
        {
            PageTitle = LocalizationString.Feedback_Feedback;
            _historyViewModel = historyViewModel;

            // Each command only forwards to its private handler, which holds all the logic.
            SubmitFeedback = new Command(async () =>
            {
                await SubmitHandler();
            });

            CancelFeedback = new Command(async () =>
            {
                await CancelHandler();
            });

        }
        #endregion

        #region METHODS

        public override async Task<bool> Init()
        {
            if (!await base.Init())
            {
                return false;
            }

            // The second delegate, passed alongside the load action, pops back to the previous
            // page. The whole call's result is returned unchanged as Init's result.
            var res = await ExecuteBackgroundActionAsync(async () =>
            {
                var ti = await App.ClientService.GetTicket(_historyViewModel.TrnId, _historyViewModel.IsDeferred);
                DisplayDate = _historyViewModel.DisplayDate;
                Description = _historyViewModel.Description;
                DescriptionWithAmount = _historyViewModel.DescriptionWithAmount;

                GetFeedbackResponse feedbackResponse = await App.ClientService.GetFeedback(_historyViewModel.TrnId);

                // A null response or a rating of 0 leaves the form empty and FeedbackIsSent false,
                // so the user can still rate. Any positive rating is treated as feedback already
                // submitted.
                if (feedbackResponse != null && feedbackResponse.Rating > 0) 
                {
                    FeedbackValue = feedbackResponse.Rating;
                    FeedbackText = feedbackResponse.Comment;
                    FeedbackIsSent = true;
                }

            }, async () =>
            {
                // Show ticket details page
                await App.Nav.PopAsync();
            },false);

            return res;
        }

        private async Task SubmitHandler()
        {
            // Catches the unrated case before any network call and returns without changing
            // FeedbackIsSent.
            if (FeedbackValue == 0)
            {
                await App.MessageBox.DisplayAlertAsync(LocalizationString.TicketDetailsPage_RatingIsEmpty, "",
                    LocalizationString.Common_Ok);
                return;
            }

            if (await ExecuteBackgroundActionAsync(async () =>
            {
                // FeedbackText is sent as it stands, so it is still null if the user never typed a
                // comment.
                await App.ClientService.SetFeedback(FeedbackText, _historyViewModel.TrnId, FeedbackValue);
            }, null, false))
            {
                // Only a successful background action marks the feedback as sent; after a failure
                // FeedbackIsSent keeps its previous value.
                FeedbackIsSent = true;
            }
        }

        private async Task CancelHandler()
        {
            // Cancelling sends nothing and clears nothing; the page is left only after the user
            // confirms.
            var res = await App.MessageBox.DisplayAlertAsync("",
                LocalizationString.FeedbackPage_Cancel,
                LocalizationString.Common_Yes, LocalizationString.Common_No);

            // 'Yes' pressed
            if (res)
            {
                await App.Nav.PopAsync();
            }
        }

        #endregion
    }
}
