/*
 * Holds one structured log entry: a key, a string dictionary of values and a timestamp. ValueUi
 * serializes the dictionary to JSON and turns six known field names into anchors for an HTML view.
 * ItemColor marks error entries by their key, and DateStr and TimeStr split the timestamp into
 * date and time. The setters re-announce these derived values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyvito.ViewModels.Abstract;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Cyvito.ViewModels
{
    public class LogMessageViewModelMain : ViewModelBase
    {
        private string _key;
        private Dictionary<string, string> _value;
        private DateTime _date;


        public string Key
        {
            get => _key;
            set
            {
                if (string.Equals(_key, value, StringComparison.Ordinal))
                    return;
                _key = value;
                OnPropertyChanged(nameof(ItemColor));
                OnPropertyChanged(nameof(Key));
            }
        }

        public Dictionary<string, string> Value
        {
            get => _value;
            set
            {
                // Equals compares dictionary references, so changing entries inside the same
                // dictionary raises no notification.
                if (Equals(_value, value))
                    return;
                _value = value;
                OnPropertyChanged(nameof(ValueUi));
                OnPropertyChanged(nameof(Value));
            }
        }

        public DateTime Date
        {
            get => _date;
            set
            {
                if (Equals(_date, value))
                    return;
                _date = value;
                OnPropertyChanged(nameof(DateStr));
                OnPropertyChanged(nameof(TimeStr));
                OnPropertyChanged(nameof(Date));
            }
        }

        /// <summary>
        /// Each Replace matches a key with its quotes and the colon, as serialized without spacing,
        /// so "message":"x" becomes "&lt;a href=""&gt;message&lt;/a&gt;":"x". A null dictionary
        /// serializes to null and passes through unchanged.
        /// </summary>
        public string ValueUi => ((((((JsonConvert.SerializeObject(Value) ?? "")
            .Replace("\"exception\":", "\"<a href=\"\">exception</a>\":") ?? "")
            .Replace("\"environment\":", "\"<a href=\"\">environment</a>\":") ?? "")
            .Replace("\"login\":", "\"<a href=\"\">login</a>\":") ?? "")
            .Replace("\"installId\":", "\"<a href=\"\">installId</a>\":") ?? "")
            .Replace("\"callerName\":", "\"<a href=\"\">callerName</a>\":") ?? "")
            .Replace("\"message\":", "\"<a href=\"\">message</a>\":");

        
        public string DateStr => string.Format("{0:d}", Date);

        public string TimeStr => string.Format("{0:T}", Date);

        /// <summary>
        /// Matching ignores case because the key is lowercased first; a null key counts as empty
        /// and gives light green.
        /// </summary>
        public Color ItemColor => (Key ?? "").ToLower().Contains("error") || (Key ?? "").ToLower().Contains("exception") ? Color.Firebrick : Color.LightGreen;

    }
}
