using System.Text.RegularExpressions;

namespace Cyvito.Helpers
{
    public static class EmailHelper
    {
        /// <summary>
        /// One "@" with text before it and a dotted domain after it, no spaces. Null or empty is
        /// not valid.
        /// </summary>
        public static bool IsEmailValid(string email)
        {
            return !string.IsNullOrEmpty(email) && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }
    }
}
