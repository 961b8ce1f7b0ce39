/*
 * Resolves a XAML text key to its localized string from the LocalizationString resources in this
 * assembly. It uses the culture that was current when the extension was constructed.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Reflection;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyvito.MarkupExtensions
{
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        readonly CultureInfo ci;
        const string ResourceId = "Cyvito.Resources.LocalizationString";

        public TranslateExtension() {
            ci = CultureInfo.CurrentCulture;
        }

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // A null Text yields an empty string without any lookup.
            if (Text == null) {
                return "";
            }

            // A new ResourceManager is created on every call.
            ResourceManager resourceManager = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);
            string translation = resourceManager.GetString(Text, ci);

            if (translation == null)
            {
                translation = Text; // returns the key, which GETS DISPLAYED TO THE USER
            }
            return translation;
        }
    }
}
