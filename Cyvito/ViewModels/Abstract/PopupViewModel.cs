/*
 * Shared base for popup view models, parallel to PageViewModel but without navigation commands or
 * IsOnTop. OnPageAppearing runs the overridable Init on first appearance and marks the popup as on
 * screen. Dismiss passes a result to DismissEvent subscribers. ExecuteBackgroundActionAsync always
 * raises IsBusy, tracks overlapping calls on a stack guarded by lockObj, retries once after
 * re-login on an Unauthorized reply, and reports failures through DoHandleException. After
 * Dispose, IsOnScreen no longer changes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Cyvito.ApiModel.Roaming;
using Cyvito.Models;
using Cyvito.Resources;
using Cyvito.Services;
using Refit;
using Xamarin.Essentials;

namespace Cyvito.ViewModels.Abstract
{
    public abstract class PopupViewModel : ViewModelBase, IDisposable
    {
        #region Events

        /// <summary>
        /// Subscribers receive this view model and the result that was passed to Dismiss.
        /// </summary>
        public delegate void PopupDismissEventHandler(PopupViewModel sender, PopupDismissEventArgs e);

        public event PopupDismissEventHandler DismissEvent;

        #endregion

        #region Locals

        /// <summary>
        /// OnPageAppearing sets this around Init under lockObj, and checks it together with
        /// IsInitialized so that a later appearance does not run Init again.
        /// </summary>
        public bool IsInitializing;

        public bool IsInitialized;

        private readonly object lockObj = new object();

        /// <summary>
        /// Holds one entry per call in progress. IsBusy is cleared only when the count returns to
        /// zero.
        /// </summary>
        private readonly System.Collections.Stack _busyStack = new System.Collections.Stack();

        /// <summary>
        /// Dispose(bool) sets this once. After that, OnPageAppearing returns at once and
        /// OnPageDisappearing leaves IsOnScreen alone.
        /// </summary>
        private bool disposed;

        #endregion

        #region Public Properties

        bool _isOnScreen;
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

        bool _isBusy;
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
                // Uses an ordinal comparison, so a change of case alone still raises
                // PropertyChanged.
                if (string.Equals(_pageTitle, value, StringComparison.Ordinal))
                    return;

                _pageTitle = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Constructor

        public PopupViewModel()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// OnPageAppearing awaits this on first appearance only and ignores the returned value.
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

            // A call that arrives while Init is still awaiting skips Init and marks the popup as
            // on screen before loading finishes.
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
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Raises the DismissEvent event.
        /// </summary>
        public void Dismiss(object res = null)
        {
            // With no subscriber, nothing happens. This call does not close the popup, dispose it
            // or change IsOnScreen.
            DismissEvent?.Invoke(this, new PopupDismissEventArgs
            {
                Result = res
            });
        }

        /// <summary>
        /// Returns true only when the call, or its single retry after re-login, completes; a null
        /// function or any failure returns false. Unlike the page version, it always raises IsBusy.
        /// </summary>
        public async Task<bool> ExecuteBackgroundActionAsync(Func<Task> function, Action errorHandler = null, bool IsQuiet = false)
        {
            if (function == null)
                return false;

            // Checked before the push, so an offline failure leaves IsBusy and the stack
            // untouched. Classes marked with OfflineAttribute skip this check.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet && !Attribute.IsDefined(GetType(), typeof(OfflineAttribute)))
            {
                await DoHandleException(LocalizationString.CommonHeader_ConnectionErrorString, LocalizationString.CommonHeader_ConnectionErrorStringDetails, null, null, errorHandler, IsQuiet);
                return false;
            }

            try
            {
                lock (lockObj)
                {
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
                    // other ApiException goes to the outer handlers.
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
                // Roaming data is reset and the login page opens, with no message and no
                // errorHandler call.
                if (apiException.ReasonPhrase == "Unauthorized")
                {
                    App.Auth.RoamingData = new CheckLoginAppResponse();

                    await App.Nav.GoToLoginPage();
                    
                    return false;
                }

                Dictionary<string, string> content = null;
                if (!string.IsNullOrEmpty(apiException.Content))
                {
                    try
                    {
                        // A body that cannot be parsed leaves content null and gets the generic
                        // message below.
                        content = await apiException.GetContentAsAsync<Dictionary<string, string>>();
                    }
                    catch { }
                }

                if (content == null || content.Count == 0)
                {
                    App.Log.LogError(apiException, "ExecuteBackgroundActionAsync");
                    await DoHandleException(apiException.GetType().Name ?? "", $"{(int)apiException.StatusCode}: {apiException.ReasonPhrase}", null, null, errorHandler, IsQuiet);
                    return false;
                }

                var responseErrorCode = content.ContainsKey("errorCode") ? content["errorCode"] : "";
                var responseErrorUserMessage = content.ContainsKey("errorUserMessage") ? content["errorUserMessage"] : "";
                var responseErrorDeveloperMessage = content.ContainsKey("errorDeveloperMessage") ? content["errorDeveloperMessage"] : "";

                // Content is not null here because of the check above. For example, status 400
                // with errorCode X stores "400:[X]" under both keys.
                content.Add("statusCode", $"{(int)apiException.StatusCode}:[{responseErrorCode}]");
                content.Add("content", $"{(int)apiException.StatusCode}:[{responseErrorCode}]");
                App.Log.LogEvent(LogEvent.RefitApiException, content, "ExecuteBackgroundActionAsync");

                // The message shown is the user message, else the error code, else "status:
                // reason". ERR_LOGIN and ERR_TEMP_BLOCKED ignore IsQuiet; the latter goes home
                // instead of calling errorHandler.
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
                // Other exceptions are logged and shown with their type name, message and full
                // text, then fall through to return false.
                App.Log.LogError(e, "ExecuteBackgroundActionAsync");
                await DoHandleException($"{e.GetType().Name}", $"{e.Message}", null, $"{e}", errorHandler, IsQuiet);
            }
            finally
            {
                // Runs on every path that entered the try, so each push has exactly one pop, and
                // IsBusy drops only when no call remains.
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
        /// Runs the box, unless IsQuiet is set, and then errorHandler on the main thread.
        /// Exceptions are swallowed, so reporting never throws into the caller.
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
            // Base disposal runs on every call; clearing IsOnScreen happens once.
            base.Dispose(disposing);

            if (!disposed)
            {
                disposed = true;

                IsOnScreen = false;
            }
        }

        /// <summary>
        /// Covers instances that were never disposed explicitly; Dispose() suppresses this
        /// finalizer.
        /// </summary>
        ~PopupViewModel()
        {
            Dispose(false);
        }

        #endregion
    }
}
