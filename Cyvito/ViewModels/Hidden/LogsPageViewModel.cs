/*
 * Backs a hidden page that shows two logs kept in App.Settings: general entries from
 * LastLogEntries and HTTP exchanges from HttpLogMessages. CurrentPageState switches the page
 * between the LogMain and LogHttp states. Init fills both observable lists through InitLogMain and
 * InitLogHttp, and each Clear command nulls its stored log and then rebuilds the matching list.
 * Tapping an item opens an action sheet to copy it or mail it, while the Email commands mail a
 * whole list. Every mail path goes through SendEmail, and each item type uses the same text format
 * for clipboard, single mail and list mail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.Helpers;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.ViewModels.Abstract;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Hidden
{
    public class LogsPageViewModel : PageViewModel
    {
        /// <summary>
        /// Wires all commands up front; the lists stay empty until Init runs, and the page opens in
        /// the main-log state.
        /// </summary>
        public LogsPageViewModel ()
        {
            PageTitle = "Application Log";

            // The typed Command receives the tapped row view model as its parameter and passes it
            // to the action-sheet handler.
            ItemMainClick = new Command<LogMessageViewModelMain>((vm) => {
                SelectItemMain (vm);
            });
            ItemHttpClick = new Command<LogMessageViewModelHttp>((vm) => {
                SelectItemHttp (vm);
            });

            ClearMainCommand = new Command (
                () => {
                    // Clears the stored entries first, then rebuilds ItemsMain from settings so
                    // the list shows what is now stored.
                    App.Settings.LastLogEntries = null;

                    InitLogMain ();
                });
            EmailMainCommand = new Command (
                async () => {
                    // An empty list sends no mail; otherwise each row becomes one line.
                    if (ItemsMain?.Count == 0) {
                        return;
                    }

                    var sb = new StringBuilder ();
                    foreach (var itemVm in ItemsMain) {
                        // The G format gives the culture's short date plus long time, followed by
                        // the key in brackets and the value serialized to JSON.
                        sb.AppendLine ($"{itemVm.Date:G} [{itemVm.Key}] {JsonConvert.SerializeObject (itemVm.Value)}");
                    }

                    await SendEmail ("application log", $"{sb}", new List<string> () { "applogs@company.example" });
                });

            ClearHttpCommand = new Command (
                () => {
                    // Same clear-then-rebuild order as the main log, applied to the HTTP messages.
                    App.Settings.HttpLogMessages = null;

                    InitLogHttp ();
                });
            EmailHttpCommand = new Command (
                async () => {
                    if (ItemsHttp?.Count == 0) {
                        return;
                    }

                    var sb = new StringBuilder ();
                    foreach (var itemVm in ItemsHttp) {
                        // Each exchange becomes the status code, the request block and the
                        // response block joined by newlines, and AppendLine adds one more line
                        // break before the next exchange.
                        sb.AppendLine ($"{itemVm.StatusCode}\n{itemVm.RequestText}\n{itemVm.ResponseText}");
                    }

                    await SendEmail ("http log", $"{sb}", new List<string> () { "applogs@company.example" });
                });

            LogsMainCommand = new Command (
                () => {
                    // Only CurrentPageState changes here; neither list is reloaded.
                    CurrentPageState = LOGMAIN_STATE;
                });
            LogsHttpCommand = new Command (
                () => {
                    CurrentPageState = LOGHTTP_STATE;
                });

            CurrentPageState = LOGMAIN_STATE;
        }

        /// <summary>
        /// Returns false without loading anything when base initialization fails. Each log loads in
        /// its own try block, so an exception while building one list is shown as an alert with the
        /// full exception text, and the other list still loads. Init returns true even after such
        /// an alert.
        /// </summary>
        public override async Task<bool> Init ()
        {
            if (!await base.Init ()) {
                return false;
            }

            try {
                InitLogMain ();
            }
            catch (Exception e) {
                await App.MessageBox.DisplayAlertAsync (null, e.ToString (), "ok");
            }
            try {
                InitLogHttp ();
            }
            catch (Exception e) {
                await App.MessageBox.DisplayAlertAsync (null, e.ToString (), "ok");
            }

            return true;
        }

        /// <summary>
        /// Copies each stored entry's Key, Date and Value into a row view model, keeping stored
        /// order.
        /// </summary>
        private void InitLogMain ()
        {
            var logEntries = App.Settings.LastLogEntries;

            var list = new List<LogMessageViewModelMain> ();

            foreach (var entry in logEntries) {

                var vm = new LogMessageViewModelMain () {
                    Key = entry.Key,
                    Date = entry.Date,
                    Value = entry.Value
                };

                list.Add (vm);
            }

            // Replaces the collection instead of editing it, so a single ItemsMain change
            // notification covers the whole reload.
            ItemsMain = new System.Collections.ObjectModel.ObservableCollection<LogMessageViewModelMain> (list);
        }
        /// <summary>
        /// Each stored string is a JSON array of HttpLogMessage records, and each array becomes one
        /// row.
        /// </summary>
        private void InitLogHttp ()
        {
            // A string that fails to deserialize throws here, before any row is built, and Init
            // then reports it in an alert.
            var messages = App.Settings.HttpLogMessages
                .Select ((json) => JsonConvert.DeserializeObject<List<HttpLogMessage>> (json)).ToList ();

            var list = new List<LogMessageViewModelHttp> ();
            foreach (var messageList in messages) {
                var vm = new LogMessageViewModelHttp ();

                var SB_req = new StringBuilder ();
                // Only Request messages, sorted by Date. Start and End become separator lines, and
                // other messages follow the title after a space. The alignment {item.Title,8}
                // right-pads to width 8, so the 7-letter "Request" is shown as "[ Request]".
                foreach (var item in messageList.Where ((x) => x.Title == "Request").OrderBy ((x) => x.Date)) {
                    if (item.Msg == "Start") {
                        SB_req.AppendLine ($"[{item.Title,8}]{"========Start=========="}");
                    }
                    else if (item.Msg == "End") {
                        SB_req.AppendLine ($"[{item.Title,8}]{"==========End=========="}");
                    }
                    else {
                        SB_req.AppendLine ($"[{item.Title,8}] {item.Msg}");
                    }
                }
                vm.RequestText = SB_req.ToString ();

                var SB_resp = new StringBuilder ();
                // Same layout for Response messages; "Response" is already 8 characters, so it
                // shows as "[Response]" with no padding.
                foreach (var item in messageList.Where ((x) => x.Title == "Response").OrderBy ((x) => x.Date)) {
                    if (item.Msg == "Start") {
                        SB_resp.AppendLine ($"[{item.Title,8}]{"========Start=========="}");
                    }
                    else if (item.Msg == "End") {
                        SB_resp.AppendLine ($"[{item.Title,8}]{"==========End=========="}");
                    }
                    else {
                        SB_resp.AppendLine ($"[{item.Title,8}] {item.Msg}");
                    }
                }
                vm.ResponseText = SB_resp.ToString ();

                // Takes the first positive status code in stored order; when no message has one,
                // FirstOrDefault yields the default value of StatusCode's type.
                vm.StatusCode = messageList
                    .Where ((x) => x.StatusCode > 0)
                    .Select ((x) => x.StatusCode).FirstOrDefault ();

                list.Add (vm);
            }

            // Replaced as a whole collection, like ItemsMain, so one notification updates the
            // bound list.
            ItemsHttp = new System.Collections.ObjectModel.ObservableCollection<LogMessageViewModelHttp> (list);
        }
        /// <summary>
        /// Opens the platform mail composer with a plain-text body, and a null body becomes an
        /// empty string. Any exception from composing, such as when mail is not supported on the
        /// device, is caught and shown to the user instead of reaching the caller.
        /// </summary>
        public async Task SendEmail (string subject, string body, List<string> recipients)
        {
            try {
                // escaping &
                var escBody = (body ?? "").Replace ("&", "&amp;");

                var message = new EmailMessage {
                    Subject = subject,
                    Body = escBody,
                    To = recipients,
                    BodyFormat = EmailBodyFormat.PlainText
                };
                await Email.ComposeAsync (message);
            }
            catch (Exception ex) {
                // Shows the exception type name as the title, its message as the text, and the
                // full ToString output as detail.
                await App.MessageBox.ShowErrorMessage (ex.GetType ().Name ?? "", ex.Message ?? "", null, $"{ex}");
            }
        }

        /// <summary>
        /// async void because a command invokes it. The action sheet returns the chosen button's
        /// text, which is compared with the same array, so labels and checks cannot drift apart.
        /// Cancel or dismissal matches neither button and does nothing.
        /// </summary>
        private async void SelectItemMain (LogMessageViewModelMain vm)
        {
            var buttons = new[] {
                "clipboard",
                "email",
            };
            var result = await App.MessageBox.DisplayActionSheetAsync (
                null,
                LocalizationString.Common_Cancel,
                null,
                buttons);

            if (result == buttons[0]) {
                // Uses the same line format as EmailMainCommand, so a copied entry matches a
                // mailed one.
                await Clipboard.SetTextAsync ($"{vm.Date:G} [{vm.Key}] {JsonConvert.SerializeObject (vm.Value)}");
            }
            else if (result == buttons[1]) {
                await SendEmail ("application log", $"{vm.Date:G} [{vm.Key}] {JsonConvert.SerializeObject (vm.Value)}", new List<string> () { "applogs@company.example" });
            }
        }
        /// <summary>
        /// Same action-sheet flow as SelectItemMain, for one HTTP exchange.
        /// </summary>
        private async void SelectItemHttp (LogMessageViewModelHttp vm)
        {
            var buttons = new[] {
                "clipboard",
                "email",
            };
            var result = await App.MessageBox.DisplayActionSheetAsync (
                null,
                LocalizationString.Common_Cancel,
                null,
                buttons);

            if (result == buttons[0]) {
                // Same status, request and response layout as EmailHttpCommand.
                await Clipboard.SetTextAsync ($"{vm.StatusCode}\n{vm.RequestText}\n{vm.ResponseText}");
            }
            else if (result == buttons[1]) {
                await SendEmail ("http log", $"{vm.StatusCode}\n{vm.RequestText}\n{vm.ResponseText}", new List<string> () { "applogs@company.example" });
            }
        }

        #region properties

        /// <summary>
        /// The two values CurrentPageState takes in this class; they are compared ordinally.
        /// </summary>
        private const string LOGMAIN_STATE = "LogMain";
        private const string LOGHTTP_STATE = "LogHttp";

        /// <summary>
        /// Starts as an empty collection so bindings have a list before Init replaces it.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<LogMessageViewModelMain> itemsMain
            = new System.Collections.ObjectModel.ObservableCollection<LogMessageViewModelMain> ();
        public System.Collections.ObjectModel.ObservableCollection<LogMessageViewModelMain> ItemsMain {
            get { return itemsMain; }
            set {
                // ObservableCollection compares by reference here, so only a new instance raises
                // PropertyChanged; edits inside the same collection are reported by the collection
                // itself.
                if (Equals (itemsMain, value)) {
                    return;
                }

                itemsMain = value;
                OnPropertyChanged (nameof (ItemsMain));
            }
        }
        private System.Collections.ObjectModel.ObservableCollection<LogMessageViewModelHttp> itemsHttp
            = new System.Collections.ObjectModel.ObservableCollection<LogMessageViewModelHttp> ();
        public System.Collections.ObjectModel.ObservableCollection<LogMessageViewModelHttp> ItemsHttp {
            get { return itemsHttp; }
            set {
                if (Equals (itemsHttp, value)) {
                    return;
                }

                itemsHttp = value;
                OnPropertyChanged (nameof (ItemsHttp));
            }
        }

        /// <summary>
        /// Each command property follows the same pattern: it is assigned once in the constructor
        /// and notifies only when the reference changes.
        /// </summary>
        private ICommand itemMainClick;
        public ICommand ItemMainClick {
            get { return itemMainClick; }
            set {
                if (Equals (itemMainClick, value)) {
                    return;
                }

                itemMainClick = value;
                OnPropertyChanged (nameof (ItemMainClick));
            }
        }

        private ICommand clearMainCommand;
        public ICommand ClearMainCommand {
            get { return clearMainCommand; }
            set {
                if (Equals (clearMainCommand, value)) {
                    return;
                }

                clearMainCommand = value;
                OnPropertyChanged (nameof (ClearMainCommand));
            }
        }

        private ICommand emailMainCommand;
        public ICommand EmailMainCommand {
            get { return emailMainCommand; }
            set {
                if (Equals (emailMainCommand, value)) {
                    return;
                }

                emailMainCommand = value;
                OnPropertyChanged (nameof (EmailMainCommand));
            }
        }


        private ICommand itemHttpClick;
        public ICommand ItemHttpClick {
            get { return itemHttpClick; }
            set {
                if (Equals (itemHttpClick, value)) {
                    return;
                }

                itemHttpClick = value;
                OnPropertyChanged (nameof (ItemHttpClick));
            }
        }

        private ICommand clearHttpCommand;
        public ICommand ClearHttpCommand {
            get { return clearHttpCommand; }
            set {
                if (Equals (clearHttpCommand, value)) {
                    return;
                }

                clearHttpCommand = value;
                OnPropertyChanged (nameof (ClearHttpCommand));
            }
        }

        private ICommand emailHttpCommand;
        public ICommand EmailHttpCommand {
            get { return emailHttpCommand; }
            set {
                if (Equals (emailHttpCommand, value)) {
                    return;
                }

                emailHttpCommand = value;
                OnPropertyChanged (nameof (EmailHttpCommand));
            }
        }

        private ICommand logsMainCommand;
        public ICommand LogsMainCommand {
            get { return logsMainCommand; }
            set {
                if (Equals (logsMainCommand, value)) {
                    return;
                }

                logsMainCommand = value;
                OnPropertyChanged (nameof (LogsMainCommand));
            }
        }

        private ICommand logsHttpCommand;
        public ICommand LogsHttpCommand {
            get { return logsHttpCommand; }
            set {
                if (Equals (logsHttpCommand, value)) {
                    return;
                }

                logsHttpCommand = value;
                OnPropertyChanged (nameof (LogsHttpCommand));
            }
        }



        private string currentPageState;
        public string CurrentPageState {
            get { return currentPageState; }
            set {
                // Ordinal comparison: the state names must match exactly, including case.
                if (string.Equals (currentPageState, value, StringComparison.Ordinal)) {
                    return;
                }

                currentPageState = value;
                OnPropertyChanged (nameof (CurrentPageState));
            }
        }

        #endregion
    }
}
