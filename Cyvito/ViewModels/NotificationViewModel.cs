/*
 * Holds a notification's text and date for binding. Each setter skips unchanged values, comparing
 * the text ordinally, and otherwise raises a change notification through the base class.
 */
using System;
using Cyvito.ViewModels.Abstract;

namespace Cyvito.ViewModels
{
    public class NotificationViewModel : ViewModelBase
    {
        private string _text;
        private DateTime _date;

        public string Text
        {
            get => _text;
            set
            {
                if (string.Equals(_text, value, StringComparison.Ordinal))
                    return;
                _text = value;
                OnPropertyChanged(nameof(Text));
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
                OnPropertyChanged(nameof(Date));
            }
        }
    }
}
