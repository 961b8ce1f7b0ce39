/*
 * Maps a bool to a grid row or column size: true fills the remaining space as 1*, while false or
 * null collapses it to zero.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Cyvito.Converters
{
    public class BoolToGridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a GridLength target is accepted. A value that is neither null nor bool throws
            // on the cast below.
            if (targetType != typeof(GridLength))
            {
                throw new InvalidOperationException("The target must be a GridLength");
            }

            if (object.Equals(value, null)) return new GridLength(0);

            return ((bool)value) ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
