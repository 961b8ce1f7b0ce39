/*
 * Shows a decimal as culture-formatted text and parses text back, treating null, empty or
 * unparsable input as zero.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Cyvito.Converters
{
	public class DecimalConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
				return "0";

			// Dividing by 1 written with 28 decimal places drops trailing zeros, so 2.500m shows
			// as "2.5".
			const decimal scalingFactor = 1.0000000000000000000000000000m;

			return ((decimal)value / scalingFactor).ToString(culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var str = value as string;
			if (string.IsNullOrEmpty(str))
				str = "0";

			if (decimal.TryParse(str, NumberStyles.Number, culture, out decimal d))
				return d;

			return 0;
		}
	}
}
