/*
 * Shared base for page view models: it holds a page's screen and header state, builds the common
 * navigation commands from the login type, and wraps server calls with busy tracking and error
 * reporting. The page lifecycle calls OnPageAppearing, which runs the overridable Init on first
 * appearance, and OnPageDisappearing, which clears the screen flags. ExecuteBackgroundActionAsync
 * records each call on a stack guarded by lockObj, retries once after re-login on an Unauthorized
 * reply, and routes failures to DoHandleException, which reports them on the main thread. After
 * Dispose the lifecycle methods stop changing the flags.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Cyvito.ApiModel.Roaming;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.Services;
using Refit;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Cyvito.ViewModels.Abstract
{
    public abstract class PageViewModel : ViewModelBase, IDisposable
    {
        #region Locals
        /// <summary>
        /// OnPageAppearing sets this around Init under lockObj, and checks it together with
        /// IsInitialized so that a later appearance does not run Init again.
        /// </summary>
        public bool IsInitializing;
        public bool IsInitialized;
        /// <summary>
        /// Guards the initialization flags and _busyStack, whose count decides when IsBusy is
        /// cleared.
        /// </summary>
        private readonly object lockObj = new object();
        /// <summary>
        /// Holds one entry per ExecuteBackgroundActionAsync call in progress. Only its count is
        /// read, so IsBusy stays raised until the last overlapping call ends.
        /// </summary>
        private readonly System.Collections.Stack _busyStack = new System.Collections.Stack();
        /// <summary>
        /// Dispose(bool) sets this once. After that, OnPageAppearing returns at once and
        /// OnPageDisappearing leaves the flags alone.
        /// </summary>
        private bool disposed;
        #endregion

        #region Public Properties

        bool _isOnScreen;
        /// <summary>
        /// Only OnPageAppearing, OnPageDisappearing and Dispose change this. The equality check
        /// skips SetProperty when the value is the same.
        /// </summary>
        public bool IsOnScreen
        {
            get => _isOnScreen;

            private set
            {
                if (_isOnScreen == value)
                    return;

                SetProperty(ref _isOnScreen, value);
            }
        }

        bool _isOnTop;
        /// <summary>
        /// Cleared together with IsOnScreen on disappearing or disposal. Nothing in this class sets
        /// it to true.
        /// </summary>
        public bool IsOnTop
        {
            get => _isOnTop;

            set
            {
                if (_isOnTop == value)
                    return;

                SetProperty(ref _isOnTop, value);
            }
        }

        bool _isBusy;
        /// <summary>
        /// The navigation commands and ExecuteBackgroundActionAsync raise this. It is lowered when
        /// the busy stack empties, and that also overwrites a value set directly.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;

            set
            {
                if (_isBusy == value)
                    return;

                SetProperty(ref _isBusy, value);
            }
        }

        bool _isDebug;
        public bool IsDebug
        {
            get => _isDebug;

            set
            {
                if (_isDebug == value)
                    return;

                SetProperty(ref _isDebug, value);
            }
        }

        string _pageTitle;
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                // Uses an ordinal comparison, so a title that differs only in case still counts as
                // a change and raises PropertyChanged.
                if (string.Equals(_pageTitle, value, StringComparison.Ordinal))
                    return;

                _pageTitle = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The command parameter goes to NavigatingBack, so a subclass that overrides it changes
        /// what Back does on that page.
        /// </summary>
        ICommand _goBackCommand;
        public ICommand GoBackCommand
        {
            get => _goBackCommand;
            protected set
            {
                if (Equals(_goBackCommand, value))
                    return;

                _goBackCommand = value;
                OnPropertyChanged();
            }
        }

        ICommand _showBarcodeCommand;
        public ICommand ShowBarcodeCommand
        {
            get => _showBarcodeCommand;
            protected set
            {
                if (Equals(_showBarcodeCommand, value))
                    return;

                _showBarcodeCommand = value;
                OnPropertyChanged();
            }
        }

        ICommand _showMenuCommand;
        public ICommand ShowMenuCommand
        {
            get => _showMenuCommand;
            protected set
            {
                if (Equals(_showMenuCommand, value))
                    return;

                _showMenuCommand = value;
                OnPropertyChanged();
            }
        }

        ICommand _ticketsCommand;
        public ICommand TicketsCommand
        {
            get => _ticketsCommand;
            protected set
            {
                if (Equals(_ticketsCommand, value))
                    return;

                _ticketsCommand = value;
                OnPropertyChanged();
            }
        }

        ICommand _walletCommand;
        public ICommand WalletCommand
        {
            get => _walletCommand;
            protected set
            {
                if (Equals(_walletCommand, value))
                    return;

                _walletCommand = value;
                OnPropertyChanged();
            }
        }

        ICommand _mapCommand;
        public ICommand MapCommand
        {
            get => _mapCommand;
            protected set
            {
                if (Equals(_mapCommand, value))
                    return;

                _mapCommand = value;
                OnPropertyChanged();
            }
        }



        int _bottomMenuSelectedIndex;
        public int BottomMenuSelectedIndex
        {
            get => _bottomMenuSelectedIndex;
            set
            {
                if (_bottomMenuSelectedIndex == value)
                    return;

                _bottomMenuSelectedIndex = value;
                OnPropertyChanged();
            }
        }

        bool _isRoot;
        public bool IsRoot
        {
            get => _isRoot;
            set
            {
                if (_isRoot == value)
                    return;

                SetProperty(ref _isRoot, value);
            }
        }

        bool _isHomeButtonVisible;
        public bool IsHomeButtonVisible
        {
            get => _isHomeButtonVisible;
            set
            {
                if (_isHomeButtonVisible == value)
                    return;

                SetProperty(ref _isHomeButtonVisible, value);
            }
        }

        bool _isCommonHeaderVisible = true;
        public bool IsCommonHeaderVisible
        {
            get => _isCommonHeaderVisible;
            set
            {
                if (_isCommonHeaderVisible == value)
                    return;

                SetProperty(ref _isCommonHeaderVisible, value);
            }
        }

        bool _isBottomBarVisible = true;
        public bool IsBottomBarVisible
        {
            get => _isBottomBarVisible;
            set
            {
                if (_isBottomBarVisible == value)
                    return;

                SetProperty(ref _isBottomBarVisible, value);
            }
        }

        /// <summary>
        /// These three initializers read App.Auth once, when the view model is built. A later login
        /// or logout does not change them unless something sets them. For example, with
        /// GuestAndRegistered, IsPAYGEnabled and IsMapEnabled are false even when the app is
        /// authorized.
        /// </summary>
        bool _isTicketsEnabled = App.Auth.IsAppAuthorized;
        public bool IsTicketsEnabled
        {
            get => _isTicketsEnabled;
            set
            {
                if (_isTicketsEnabled == value)
                    return;

                SetProperty(ref _isTicketsEnabled, value);
            }
        }

        bool _isPAYGEnabled = App.Auth.CurrentLoginType == AuthService.LoginType.Registered && App.Auth.IsAppAuthorized;
        public bool IsPAYGEnabled
        {
            get => _isPAYGEnabled;
            set
            {
                if (_isPAYGEnabled == value)
                    return;

                SetProperty(ref _isPAYGEnabled, value);
            }
        }

        /// <summary>
        /// The map also needs a non-empty App.MapUrl, so an authorized Registered login with no URL
        /// still leaves this false.
        /// </summary>
        bool _isMapEnabled = App.Auth.CurrentLoginType == AuthService.LoginType.Registered && App.Auth.IsAppAuthorized && !string.IsNullOrEmpty(App.MapUrl);
        public bool IsMapEnabled
        {
            get => _isMapEnabled;
            set
            {
                if (_isMapEnabled == value)
                    return;

                SetProperty(ref _isMapEnabled, value);
            }
        }

        #endregion

        #region Constructors
        public PageViewModel()
        {
            // Set menu selected index to "invalid" state.
            BottomMenuSelectedIndex = -1;

            GoBackCommand = new Command(async e => await NavigatingBack(e));

            ShowBarcodeCommand = new Command(async () =>
            {
                await App.Nav.GoHome();
            });

            ShowMenuCommand = new Command(async () =>
            {
                await App.Nav.MdPageIsMenuPresented(true);
            });

            // A command not created here stays null, so its bound button has nothing to run.
            // Tickets needs Registered or GuestAndRegistered; Map and Wallet need Registered.
            if (App.Auth.CurrentLoginType == AuthService.LoginType.Registered ||
                App.Auth.CurrentLoginType == AuthService.LoginType.GuestAndRegistered)
            {
                TicketsCommand = new Command(async () =>
                {
                    // IsBusy is raised before the 100 ms delay, so the busy state can be drawn
                    // before navigation starts. Nothing here lowers it; only a direct set or a
                    // later busy stack that empties does.
                    IsBusy = true;
                    await Task.Delay(100);
                    await App.Nav.GoToNORRAROTicketsPage();
                });
            }

            if (App.Auth.CurrentLoginType == AuthService.LoginType.Registered)
            {
                MapCommand = new Command(async () =>
                {
                    IsBusy = true;
                    await Task.Delay(100);
                    await App.Nav.GoToMapPage();
                });
            }

            if (App.Auth.CurrentLoginType == AuthService.LoginType.Registered)
            {
                WalletCommand = new Command(async () =>
                {
                    IsBusy = true;
                    await Task.Delay(100);
                    await App.Nav.GoToPayAsYouGoPage();
                });
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Override point for loading data. OnPageAppearing awaits it on first appearance only and
        /// ignores the returned value.
        /// </summary>
        public virtual async Task<bool> Init()
        {
            return await Task.FromResult(true);
        }

        public virtual async Task OnPageAppearing()
        {
            if (disposed)
            {
                return;
            }

            // A call that arrives while Init is still awaiting skips Init and marks the page as on
            // screen before loading finishes.
            if (!IsInitialized && !IsInitializing)
            {
                lock (lockObj)
                    IsInitializing = true;
                await Init();
                lock (lockObj)
                {
                    IsInitializing = false;
                    IsInitialized = true;
                }
            }
            IsOnScreen = true;
            await Task.CompletedTask;
        }

        public virtual async Task OnPageDisappearing()
        {
            if (!disposed)
            {
                IsOnScreen = false;
                IsOnTop = false;
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// The default Back pops the navigation stack. The sender is the command parameter and is
        /// not used here.
        /// </summary>
        protected virtual async Task NavigatingBack(object sender)
        {
            await App.Nav.PopAsync();
        }

        /// <summary>
        /// Returns true only if the call, or its single retry, completes. Every failure path
        /// returns false, and a null function returns false with no message. With
        /// isExecutingEnabled false the call runs without raising IsBusy.
        /// </summary>
        public async Task<bool> ExecuteBackgroundActionAsync(Func<Task> function, Action errorHandler = null, bool IsQuiet = false, bool isExecutingEnabled = true)
        {
            if (function == null)
                return false;

            // Checked before anything is pushed, so an offline failure does not touch IsBusy or
            // the stack. Classes marked with OfflineAttribute skip this check.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet && !Attribute.IsDefined(GetType(), typeof(OfflineAttribute)))
            {
                await DoHandleException(LocalizationString.CommonHeader_ConnectionErrorString, LocalizationString.CommonHeader_ConnectionErrorStringDetails, null, null, errorHandler, IsQuiet);
                return false;
            }

            try
            {
                // The push happens even when isExecutingEnabled is false, so such a call still
                // delays clearing IsBusy for the others.
                lock (lockObj)
                {
                    if (isExecutingEnabled)
                        IsBusy = true;
                    _busyStack.Push(function);
                }

                try
                {
                    await function();
                }
                catch (ApiException e)
                {
                    // An Unauthorized reply leads to one login attempt and a single retry. Any
                    // other ApiException, or a failure of the retry, falls to the outer handlers.
                    if (e.ReasonPhrase == "Unauthorized")
                    {
                        await App.Auth.TryLogin();
                        await function();
                    }
                    else
                        throw;
                }

                return true;
            }
            catch (ApiException apiException)
            {
                // Reached when the login attempt or the retry is itself Unauthorized. Roaming data
                // is reset to an empty response and the login page opens, with no message and no
                // errorHandler call.
                if (apiException.ReasonPhrase == "Unauthorized")
                {
                    App.Auth.RoamingData = new CheckLoginAppResponse();

                    await App.Nav.GoToLoginPage();

                    return false;
                }

                // Failures while parsing the body are swallowed and leave content null, so a body
                // that is not a JSON object gets the generic message below.
                Dictionary<string, string> content = null;
                if (!string.IsNullOrEmpty(apiException.Content))
                {
                    try
                    {
                        content = await apiException.GetContentAsAsync<Dictionary<string, string>>();
                    }
                    catch
                    {
                    }
                }

                // For example, a 500 with no body and the reason Internal Server Error shows the
                // exception type name and "500: Internal Server Error".
                if (content == null || content.Count == 0)
                {
                    App.Log.LogError(apiException, "ExecuteBackgroundActionAsync");
                    await DoHandleException(apiException.GetType().Name ?? "", $"{(int)apiException.StatusCode}: {apiException.ReasonPhrase}", null, null, errorHandler, IsQuiet);
                    return false;
                }

                var responseErrorCode = content.ContainsKey("errorCode") ? content["errorCode"] : "";
                var responseErrorUserMessage = content.ContainsKey("errorUserMessage") ? content["errorUserMessage"] : "";
                var responseErrorDeveloperMessage = content.ContainsKey("errorDeveloperMessage") ? content["errorDeveloperMessage"] : "";

                // For example, status 400 with errorCode X stores "400:[X]" under both keys before
                // the event is logged.
                content?.Add("statusCode", $"{(int)apiException.StatusCode}:[{responseErrorCode}]");
                content?.Add("content", $"{(int)apiException.StatusCode}:[{responseErrorCode}]");
                App.Log.LogEvent(LogEvent.RefitApiException, content, "ExecuteBackgroundActionAsync");

                // The message shown is the user message if present, else the error code, else
                // "status: reason". For example, a 400 with errorCode X and no user message shows
                // X. ERR_LOGIN always shows the box and skips errorHandler. ERR_TEMP_BLOCKED shows
                // it and then goes home. Other codes add the status and "code - [developer
                // message]" as a second pair and honour IsQuiet and errorHandler.
                if (responseErrorCode == ServerCodes.ERR_LOGIN.ToString())
                {
                    await DoHandleException(null, !string.IsNullOrEmpty(responseErrorUserMessage) ? responseErrorUserMessage : !string.IsNullOrEmpty(responseErrorCode) ? responseErrorCode : $"{(int)apiException.StatusCode}: {apiException.ReasonPhrase}", null, null, null, false);
                }
                else if (responseErrorCode == ServerCodes.ERR_TEMP_BLOCKED.ToString())
                {
                    await DoHandleException(null, !string.IsNullOrEmpty(responseErrorUserMessage) ? responseErrorUserMessage : !string.IsNullOrEmpty(responseErrorCode) ? responseErrorCode : $"{(int)apiException.StatusCode}: {apiException.ReasonPhrase}", null, null, async () =>
                    {
                        await App.Nav.GoHome();
                    }, false);
                }
                else
                    await DoHandleException(null, !string.IsNullOrEmpty(responseErrorUserMessage) ? responseErrorUserMessage : !string.IsNullOrEmpty(responseErrorCode) ? responseErrorCode : $"{(int)apiException.StatusCode}: {apiException.ReasonPhrase}", $"{(int)apiException.StatusCode}: {apiException.ReasonPhrase}", responseErrorCode + " - [" + responseErrorDeveloperMessage + "]", errorHandler, IsQuiet);
                return false;
            }
            catch (Exception e)
            {
                // Non-API exceptions, from the call, the login attempt or the retry, are logged
                // and shown with their type name, message and full text, then fall through to
                // return false.
                App.Log.LogError(e, "ExecuteBackgroundActionAsync");
                await DoHandleException($"{e.GetType().Name}", $"{e.Message}", null, $"{e}", errorHandler, IsQuiet);
            }
            finally
            {
                // Runs on every path that entered the try, success included, so each push is
                // matched by exactly one pop. For example, if A and B overlap, the count goes to
                // 2; A's pop leaves 1 and IsBusy stays raised; B's pop leaves 0 and clears it.
                lock (lockObj)
                {
                    _busyStack.Pop();
                    if (_busyStack.Count == 0)
                        IsBusy = false;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs on the main thread. The box is awaited first; when IsQuiet is set it is skipped and
        /// errorHandler runs at once. Exceptions from either are swallowed, so reporting never
        /// throws into the caller.
        /// </summary>
        private async Task DoHandleException(string title1, string message1, string title2, string message2, Action errorHandler, bool IsQuiet)
        {
            try
            {
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    if (!IsQuiet)
                    {
                        await App.MessageBox.ShowErrorMessage(title1, message1, title2, message2);
                    }
                    errorHandler?.Invoke();
                });
            }
            catch { }
        }

        #endregion

        #region IDisposable

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs on every call, before the disposed check; the flag clearing below
            // happens only once.
            base.Dispose(disposing);

            if (!disposed)
            {
                disposed = true;

                IsOnScreen = false;
                IsOnTop = false;
            }
        }

        /// <summary>
        /// Covers instances that were never disposed explicitly; Dispose() suppresses this
        /// finalizer.
        /// </summary>
        ~PageViewModel()
        {
            Dispose(false);
        }

        #endregion
    }
}
