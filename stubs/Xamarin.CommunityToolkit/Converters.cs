// Stands in for Xamarin.CommunityToolkit's ByteArrayToImageSourceConverter and EnumToBoolConverter.
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Converters
{
    public class ByteArrayToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Anything but a byte array gives null in this stub, where the toolkit's converter throws
        /// an ArgumentException.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is byte[] bytes ? ImageSource.FromStream(() => new MemoryStream(bytes)) : null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>True when the enum value equals the parameter (an enum value or its name).</summary>
    public class EnumToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Enum) || parameter == null) return false;
            var expected = parameter is string name ? Enum.Parse(value.GetType(), name) : parameter;
            return value.Equals(expected);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
