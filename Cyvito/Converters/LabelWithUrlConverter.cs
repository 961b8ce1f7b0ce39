/*
 * Turns plain text into a FormattedString in which web addresses appear as blue spans.
 * ProcessString cuts the text into alternating plain and link sections around each regex match.
 * Convert then turns each section into one Span, keeping their order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Cyvito.Converters
{
    public class LabelWithUrlConverter : IValueConverter
    {
        /// <summary>
        /// The trailing \b keeps punctuation after an address out of the match, so a
        /// sentence-ending full stop stays in the plain section that follows.
        /// </summary>
        private const string spanPattern = @"\b(?:https?://|www\.)\S+\b";

        public class StringSection
        {
            public string Text { get; set; }
            public string Link { get; set; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var formattedString = new FormattedString();
            // A null value throws when the regex scans it.
            foreach (var item in ProcessString((string)value))
            {
                formattedString.Spans.Add(CreateSpan(item));
            }
            return formattedString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }

        private Span CreateSpan(StringSection section)
        {
            var retVal = new Span
            {
                Text = section.Text
            };

            if (!string.IsNullOrEmpty(section.Link))
            {
                retVal.TextColor = Color.Blue;
            }

            return retVal;
        }

        private IList<StringSection> ProcessString(string rawText)
        {
            var regex = new Regex(spanPattern, RegexOptions.Singleline);
            var matches = regex.Matches(rawText);

            var retVal = new List<StringSection>();

            var pos = 0;
            foreach (Match match in matches)
            {
                // Holds the text between the previous match and this one. A match at the very
                // start of the text yields an empty section.
                retVal.Add(new StringSection { Text = rawText.Substring(pos, match.Index - pos) });
                pos = match.Index + match.Length;
                retVal.Add(new StringSection { Link = match.Value, Text = match.Value });
            }

            // The tail after the last match is always added. When nothing matched, it is the whole
            // text.
            retVal.Add(new StringSection { Text = rawText.Substring(pos) });
            return retVal;
        }
    }
}
