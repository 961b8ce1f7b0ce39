/*
 * Loads an image source from a file name bound as a string, one way only. A value that is not a
 * string throws on the cast.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Cyvito.Converters
{
    public class ImageFileToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImageSource.FromFile((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
