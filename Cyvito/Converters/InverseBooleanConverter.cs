/*
 * Negates a bound bool for one-way bindings whose target is bool or bool?.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Cyvito.Converters
{
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Rejects a Nullable of anything other than bool, and any non-generic type other than
            // bool. A null value throws on the unboxing cast below.
            if ((targetType.IsGenericType && targetType.GetGenericTypeDefinition() == typeof(Nullable<>) &&
                 Nullable.GetUnderlyingType(targetType) != typeof(bool)) ||
                (!targetType.IsGenericType && targetType != typeof(bool)))
            {
                throw new InvalidOperationException("The target must be bool or bool?");
            }

            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
