/*
 * Runs an Android NFC read popup that fills cardData from a tapped tag and announces completion
 * with a MessagingCenter message that carries only the sender. The constructor takes a single
 * snapshot of the adapter status (on other platforms it stays NoAdapter), builds the commands and
 * starts in the OtherCard custom state. Init then branches on that snapshot: for Enabled it starts
 * the reader, subscribes NfcHandler and switches to the Normal state; every other case dismisses.
 * NfcHandler checks the read medium against SelectedMedium and either completes, shows an error,
 * or moves to OtherCard so the user names the key and Save completes. Dispose undoes the Init
 * subscription only under the same Enabled condition.
 */
using System;
using System.Windows.Input;
using Cyvito.ApiModel.Client;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.Services.Nfc;
using Cyvito.ViewModels.Abstract;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Popup
{
    public class NFCReadingPopupViewModel : PopupViewModel
    {
        /// <summary>
        /// CurrentPageCustomState takes only these two values in this class, compared ordinally.
        /// </summary>
        private const string OTHERCARD_STATE = "OtherCard";
        private const string NORMAL_STATE = "Normal";

        /// <summary>
        /// Readonly snapshot set only in the constructor; Init and Dispose both branch on it, so
        /// they stay paired even if the adapter changes later.
        /// </summary>
        private readonly NfcAdapterStatus status = NfcAdapterStatus.NoAdapter;
        /// <summary>
        /// Holds the data read by NfcHandler and the name added by Save; the completion messages
        /// carry no arguments, so this public field is where the read data is kept.
        /// </summary>
        public MediumNFCInfo cardData;
        /// <summary>
        /// Set once by Dispose(bool); NfcHandler checks it so tags arriving after disposal are
        /// ignored.
        /// </summary>
        private bool disposed;

        public NFCReadingPopupViewModel()
        {

            if (Device.RuntimePlatform == Device.Android)
            {

                status = App.NfcReader.GetNfcAdapterStatus();
            }
            OpenSettings = new Command(() =>
            {
                OpenNfcSettings();
            });
            Cancel = new Command(async () =>
            {
                Dismiss(null);
            });
            // Used in the OtherCard state: a non-empty OtherKeyName is copied into cardData.OName
            // before completion; an empty one only shows the message and keeps the popup open.
            Save = new Command(async () =>
            {
                if (!string.IsNullOrEmpty(OtherKeyName))
                {
                    EmptyOtherNameMessageVisibility = false;
                    cardData.OName = OtherKeyName;
                    MessagingCenter.Send(this, $"{MsgCenterMsg.MSG_CARDDATA_COMPLETE}");
                    Dismiss(null);
                }
                else
                {
                    EmptyOtherNameMessageVisibility = true;
                }

            });
            // The popup opens in the OtherCard state; Init replaces it with Normal only when the
            // adapter is Enabled.
            CurrentPageState = LayoutState.Custom;
            CurrentPageCustomState = OTHERCARD_STATE;
        }

        private string errorText;

        public string ErrorText
        {
            get => errorText;
            set
            {
                if (string.Equals(errorText, value, StringComparison.Ordinal))
                {
                    return;
                }

                errorText = value;
                OnPropertyChanged(nameof(ErrorText));
            }
        }

        private int selectedMedium;

        public int SelectedMedium
        {
            get { return selectedMedium; }
            set
            {
                if (selectedMedium == value)
                {
                    return;
                }

                selectedMedium = value;
                OnPropertyChanged(nameof(SelectedMedium));
            }
        }

        private bool emptyOtherNameMessageVisibility;

        public bool EmptyOtherNameMessageVisibility
        {
            get => emptyOtherNameMessageVisibility;
            set
            {
                if (emptyOtherNameMessageVisibility == value)
                {
                    return;
                }

                emptyOtherNameMessageVisibility = value;
                OnPropertyChanged(nameof(EmptyOtherNameMessageVisibility));
            }
        }

        private string otherKeyName;
        public string OtherKeyName
        {
            get => otherKeyName;
            set
            {
                if (string.Equals(otherKeyName, value, StringComparison.Ordinal))
                {
                    return;
                }

                otherKeyName = value;
                OnPropertyChanged(nameof(OtherKeyName));
            }
        }

        private ICommand openSettings;

        public ICommand OpenSettings
        {
            get { return openSettings; }
            set
            {
                if (object.Equals(openSettings, value))
                {
                    return;
                }

                openSettings = value;
                OnPropertyChanged(nameof(OpenSettings));
            }
        }

        private ICommand cancel;

        public ICommand Cancel
        {
            get { return cancel; }
            set
            {
                if (object.Equals(cancel, value))
                {
                    return;
                }

                cancel = value;
                OnPropertyChanged(nameof(Cancel));
            }
        }

        private ICommand save;

        public ICommand Save
        {
            get { return save; }
            set
            {
                if (object.Equals(save, value))
                {
                    return;
                }

                save = value;
                OnPropertyChanged(nameof(Save));
            }
        }

        private LayoutState currentPageState;

        public LayoutState CurrentPageState
        {
            get { return currentPageState; }
            set
            {
                if (currentPageState == value)
                {
                    return;
                }

                currentPageState = value;
                OnPropertyChanged(nameof(CurrentPageState));
            }
        }
        private string currentPageCustomState;

        public string CurrentPageCustomState
        {
            get => currentPageCustomState;
            set
            {
                if (string.Equals(currentPageCustomState, value, StringComparison.Ordinal))
                {
                    return;
                }

                currentPageCustomState = value;
                OnPropertyChanged(nameof(CurrentPageCustomState));
            }
        }


        /// <summary>
        /// Returns true once reading has started, and false when the base init fails, there is no
        /// adapter, or the platform is not Android.
        /// </summary>
        public override async System.Threading.Tasks.Task<bool> Init()
        {
            if (!await base.Init())
            {
                CurrentPageState = LayoutState.Error;
                Dismiss(null);
                return false;
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                switch (status)
                {
                    case NfcAdapterStatus.Enabled:
                        // The reader is started before the handler is attached, and Dispose
                        // reverses both only while status is Enabled.
                        App.NfcReader.Start();
                        App.NfcReader.OnTagDiscovered += NfcHandler;
                        CurrentPageState = LayoutState.Custom;
                        CurrentPageCustomState = NORMAL_STATE;
                        break;
                    case NfcAdapterStatus.Disabled:
                        // Whatever the user answers, the page is popped and the popup dismissed,
                        // yet this case still reaches the return true below.
                        if (await App.MessageBox.DisplayAlertAsync(null, LocalizationString.Nfc_Enable, LocalizationString.Common_Yes, LocalizationString.Common_No))
                        {
                            App.NfcReader.GoToNFCSettings();

                        }
                        await App.Nav.PopAsync();
                        Dismiss(null);                        
                        break;
                    // NoAdapter, and any other status value, closes the popup without starting the
                    // reader.
                    default:
                        Dismiss(null);
                        return false;
                }
                return true;
            }
            else
            {
                Dismiss(null);
                return false;
            }
        }
        private void OpenNfcSettings()
        {

            App.NfcReader.GoToNFCSettings();
            Dismiss(null);

        }
        /// <summary>
        /// Async void event handler; the IsBusy flag drops a tag that arrives while a previous one
        /// is still being read.
        /// </summary>
        private async void NfcHandler(object tag)
        {
            if (disposed)
            {
                return;
            }

            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            try
            {
                cardData = await DependencyService.Get<INfcCardAlg>().GetCardData(tag);
                // When BRELOK is selected, the read medium type is overwritten, so any readable
                // tag goes straight to naming.
                if (SelectedMedium == MediumType.MEDIUM_BRELOK)
                {
                    cardData.MediumType = MediumType.MEDIUM_BRELOK;
                    CurrentPageState = LayoutState.Custom;
                    CurrentPageCustomState = OTHERCARD_STATE;
                    
                    return;
                }
                // A medium type of -1 is shown as an unsupported key.
                if (cardData.MediumType == -1)
                {
                    CurrentPageState = LayoutState.Error;
                    ErrorText = LocalizationString.KeyIsNotSupportedText;
                    return;
                }
                if(cardData.MediumType != SelectedMedium)
                {
                    // With SelectedMedium 20 a mismatched card is still accepted if it has a
                    // non-empty PAN; e.g. read type 5, selected 20, PAN set gives type 20 and
                    // completion.
                    if(SelectedMedium ==20 && !string.IsNullOrEmpty(cardData.PAN))
                    {
                        cardData.MediumType =20;
                        MessagingCenter.Send(this, $"{MsgCenterMsg.MSG_CARDDATA_COMPLETE}");
                        Dismiss(null);
                        return;
                    }
                    CurrentPageState = LayoutState.Error;
                    ErrorText = LocalizationString.WrongKeyText;
                    return;
                }
                // Reached only when the read type equals the selection, so this is a matching
                // BRELOK card, which also needs a name.
                if (cardData.MediumType == MediumType.MEDIUM_BRELOK)
                {
                    CurrentPageState = LayoutState.Custom;
                    CurrentPageCustomState = OTHERCARD_STATE;
                    return;
                }
                // Read type matches the selection and needs no name, so the data is complete as
                // read.
                MessagingCenter.Send(this, $"{MsgCenterMsg.MSG_CARDDATA_COMPLETE}");
                Dismiss(null);
            }
            catch (TagLostException)
            {
                // A tag removed mid-read switches to the error layout with its own message.
                CurrentPageState = LayoutState.Error;
                ErrorText = LocalizationString.TagLostMessage;
            }
            catch (Exception ex)
            {
                // Any other failure only sets ErrorText to the exception type's name; the page
                // state is left unchanged.
                ErrorText = ex.GetType().Name;
            }
            finally
            {
                // Reset in finally so the next tag is accepted after a success, an early return or
                // an exception.
                IsBusy = false;
            }
        }
        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The base class is disposed first; the disposed flag makes the reader cleanup run only
        /// once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!disposed)
            {
                if (disposing)
                {
                    // Matches Init, which started the reader and subscribed only for Enabled.
                    if (status == NfcAdapterStatus.Enabled)
                    {
                        App.NfcReader.Stop();
                        App.NfcReader.OnTagDiscovered -= NfcHandler;
                    }
                }

                disposed = true;
            }
        }

        /// <summary>
        /// Passes false, so finalization never touches App.NfcReader.
        /// </summary>
        ~NFCReadingPopupViewModel()
        {
            Dispose(false);
        }
    }
}
