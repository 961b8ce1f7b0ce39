/*
 * Holds one logged HTTP exchange for display: the request text, the response text and a status
 * code. RequestTextUi turns the request's host value into an anchor for an HTML view, and
 * ItemColor maps the status code to a row color. Each setter re-announces the derived property
 * that reads its value.
 */
using Cyvito.ViewModels.Abstract;
using System;
using Xamarin.Forms;

namespace Cyvito.ViewModels
{
    public class LogMessageViewModelHttp : ViewModelBase
    {
        private string _requestText;
        private string _responseText;
        private int _statusCode;

        public string RequestText
        {
            get => _requestText;
            set
            {
                if (string.Equals(_requestText, value, StringComparison.Ordinal))
                    return;
                _requestText = value;
                OnPropertyChanged(nameof(RequestTextUi));
                OnPropertyChanged(nameof(RequestText));
            }
        }

        public string ResponseText
        {
            get => _responseText;
            set
            {
                if (string.Equals(_responseText, value, StringComparison.Ordinal))
                    return;
                _responseText = value;
                OnPropertyChanged(nameof(ResponseTextUi));
                OnPropertyChanged(nameof(ResponseText));
            }
        }

        public int StatusCode
        {
            get => _statusCode;
            set
            {
                if (_statusCode == value)
                    return;
                _statusCode = value;
                OnPropertyChanged(nameof(ItemColor));
                OnPropertyChanged(nameof(StatusCode));
            }
        }

        /// <summary>
        /// The first host name is rendered as a clickable link.
        /// </summary>
        public string RequestTextUi
        {
            // Finds the first " Request] Host: " marker, then wraps everything from the end of the
            // marker up to the next newline, or to the end of the text, in an anchor with an empty
            // href. Example: "[x Request] Host: h1\nA" becomes "[x Request] Host: <a
            // href="">h1</a>\nA". Null or empty text, or text without the marker, comes back
            // unchanged.
            get
            {
                var text = RequestText ?? "";
                try
                {
                    if (text.Length > 0)
                    {
                        var lookFor = " Request] Host: ";
                        var ix = text.IndexOf(lookFor);
                        if (ix >= 0)
                        {
                            // The newline search starts at the marker, so only the line holding
                            // the host is wrapped.
                            int ixLineBreak = text.IndexOf('\n', ix);
                            if (ixLineBreak < 0)
                                ixLineBreak = text.Length;

                            text = text.Substring(0, ix + lookFor.Length) +
                                      "<a href=\"\">" + text.Substring(ix + lookFor.Length, ixLineBreak - ix - lookFor.Length) + "</a>" + text.Substring(ixLineBreak);
                        }
                    }
                }
                catch
                {
                    // do not break console output
                }

                // If building the new string throws, text still holds the unmodified input, and
                // that is what is returned.
                return text;
            }
        }

        public string ResponseTextUi => ResponseText;   // no click-able links in this html

        public Xamarin.Forms.Color ItemColor
        {
            get
            {
                // Exactly 200 is light green and 400 or above is firebrick; anything else,
                // including 0, other 2xx codes and 3xx codes, is gold.
                if (StatusCode == 200)
                    return Color.LightGreen;
                if (StatusCode >= 400)
                    return Color.Firebrick;
                return Color.Gold;
            }
        }

    }
}
