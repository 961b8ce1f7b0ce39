/*
 * Yields true for any non-empty string and false for null or empty, so a bound view can depend on
 * whether its text has content.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Cyvito.Converters
{
    public class EmptyStringToFalseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(bool))
            {
                throw new InvalidOperationException("The target must be bool");
            }

            // Whitespace such as " " counts as non-empty. A value that is not a string throws on
            // the cast.
            return !string.IsNullOrEmpty((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
