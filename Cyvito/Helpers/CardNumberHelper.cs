using System.Text;

namespace Cyvito.Helpers
{
    /// <summary>
    /// Fits typed card text to a medium type's mask. In the mask "0" takes a digit, "9" an
    /// optional digit and any other character but a space a letter or digit; a space is written
    /// as it stands, e.g. "12345678" with mask "0000 0000" gives "1234 5678". Formatting
    /// formatted text gives the same text.
    /// </summary>
    public class CardNumberHelper
    {
        public string Mask { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// Characters that fit no slot are dropped, and so is text beyond the mask. Without a mask
        /// the text is kept as typed.
        /// </summary>
        public string FormattedText
        {
            get
            {
                var text = Text ?? "";
                if (string.IsNullOrEmpty(Mask))
                    return text;

                var result = new StringBuilder();
                int i = 0;
                foreach (char m in Mask)
                {
                    if (i >= text.Length)
                        break;
                    if (m != ' ')
                    {
                        while (i < text.Length && !(m == '0' || m == '9' ? char.IsDigit(text[i]) : char.IsLetterOrDigit(text[i])))
                            i++;
                        if (i == text.Length)
                            break;
                        result.Append(text[i++]);
                    }
                    else
                    {
                        result.Append(m);
                        if (text[i] == m)
                            i++;
                    }
                }
                return result.ToString();
            }
        }

        /// <summary>
        /// True when every slot of the mask but the optional digits at its end is filled; without
        /// a mask, when any text is given.
        /// </summary>
        public bool IsValid => string.IsNullOrEmpty(Mask)
            ? !string.IsNullOrEmpty(Text)
            : FormattedText.Length >= Mask.TrimEnd('9', ' ').Length;
    }
}
