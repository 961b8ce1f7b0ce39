/*
 * Builds phone number strings from a country code and a local number for storage and display, and
 * splits a stored number back into code and number.
 */
using System;

namespace Cyvito.Helpers
{
    public static class PhoneHelper
    {
        public static string PhoneNumberForBackend(string code, string number)
        {
            // Code "44" with number "123" gives "044123". A null part adds nothing.
            return code?.Trim().PadLeft(3, '0') + number?.Trim();
        }
        public static string PhoneNumberForUI(string code, string number)
        {
            return "+" + code + number;
        }
        public static string PhoneNumberForTicketDetails(string code, string number)
        {
            return "+" + code + " " + number;
        }
        public static string PhoneNumberForTicketDetails(this string s)
        {
            if (string.IsNullOrEmpty(s) || s.Length < 4)
            {
                return "";
            }
            // Reverses the three-digit padding, so "044123" gives "+44 123".
            return "+" + s.Substring(0, 3).TrimStart('0') + " " + s.Substring(3);
        }
    }
}
