/*
 * Lets a converter be used as a XAML markup extension by returning itself. The subclass must also
 * implement IValueConverter, or the cast throws.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.Converters
{
	public abstract class ValueConverterExtension : IMarkupExtension<IValueConverter>
	{
		public IValueConverter ProvideValue(IServiceProvider serviceProvider)
		{
			return (IValueConverter)this;
		}

		object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
		{
			return ProvideValue(serviceProvider);
		}
	}
}
