/*
 * Converts in both directions between raw image bytes and an image source, and through
 * ValueConverterExtension it can be written directly as a markup extension in XAML. Null passes
 * through as null either way, and any other unexpected type throws ArgumentException.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xamarin.Forms;

namespace Cyvito.Converters
{
	public class ByteArrayToImageSourceConverter : ValueConverterExtension, IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;

			if (value is byte[] imageBytes)
				return ImageSource.FromStream(() => new MemoryStream(imageBytes));

			throw new ArgumentException("Expected value to be of type byte[].", nameof(value));
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return null;

			if (value is StreamImageSource streamImageSource)
			{
				// Blocks until the source's stream task completes, then copies the whole stream
				// into a new byte array.
				var stream = streamImageSource.Stream(CancellationToken.None).Result;

				if (stream == null)
					return null;

				using (var memoryStream = new MemoryStream())
				{
					stream.CopyTo(memoryStream);
					return memoryStream.ToArray();
				}
			}
			throw new ArgumentException("Expected value to be of type StreamImageSource.", nameof(value));
		}
	}
}
