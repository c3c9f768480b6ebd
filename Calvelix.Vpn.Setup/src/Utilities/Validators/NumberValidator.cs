/*
 * Pulls the first phone-number-like run out of a string after IDN mapping to ASCII; no match or
 * any mapping error gives an empty string.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace Calvelix.Utilities.Validators
{
    public static class NumberValidator
    {
        public static string ExtractNumber(this string number)
        {
            try
            {
                if (new IdnMapping().GetAscii(number) is { } idn && !string.IsNullOrEmpty(idn))
                {
                    return IsNumber.Match(idn).Value;
                }
                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// An optional plus and parentheses, then groups of three, three and three to six digits
        /// with optional dash, space or dot between; "+1234567890" matches whole.
        /// </summary>
        private static readonly Regex IsNumber = new Regex(
            @"[\+]?[(]?[0-9]{3}[)]?[-\s\.]?[0-9]{3}[-\s\.]?[0-9]{3,6}",
            RegexOptions.Compiled);
    }
}
