/*
 * A one-way binding converter: a value that is not a string yields null, and a string is decoded
 * once and served as an image stream.
 */
using Xamarin.Forms;

using System;
using System.Globalization;
using System.IO;

namespace Cyvito.Converters
{
    // takes a base 64 string and creates an image source
    public class Base64ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var base64Data = value as string;
            if (base64Data == null) return null;

            // Text that is not valid base64 throws FormatException here, while the binding is
            // being applied.
            byte[] data = System.Convert.FromBase64String(base64Data);
            // Each time the image is loaded, the factory wraps the same decoded bytes in a new
            // stream.
            return ImageSource.FromStream(() => new MemoryStream(data));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
