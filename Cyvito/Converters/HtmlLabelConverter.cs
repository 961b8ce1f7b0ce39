using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Cyvito.Converters
{
    /// <summary>
    /// Turns text holding &lt;a href="..."&gt;...&lt;/a&gt; links into a FormattedString: the link
    /// text becomes a blue span and the tags are dropped; all other text is kept as it is.
    /// </summary>
    public class HtmlLabelConverter : IValueConverter
    {
        private static readonly Regex linkRegex = new Regex("<a href=\"[^\"]*\">(.*?)</a>", RegexOptions.Singleline);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string ?? "";
            var formatted = new FormattedString();

            var pos = 0;
            foreach (Match match in linkRegex.Matches(text))
            {
                formatted.Spans.Add(new Span { Text = text.Substring(pos, match.Index - pos) });
                formatted.Spans.Add(new Span { Text = match.Groups[1].Value, TextColor = Color.Blue });
                pos = match.Index + match.Length;
            }

            formatted.Spans.Add(new Span { Text = text.Substring(pos) });
            return formatted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
