/*
 * Extension that checks whether a string looks like an email address. It first converts
 * internationalized text to ASCII, then matches it against a compiled pattern that has a 200 ms
 * timeout.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Calvelix.Utilities
{
    public static class EmailValidator
    {
        static readonly Regex _emailRegex = new Regex("^(?!\\.)(\"([^\"\\r\\\\]|\\\\[\"\\r\\\\])*\"|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\\.)\\.)*)(?<!\\.)@[a-z0-9][\\w\\.-]*[a-z0-9]\\.[a-z][a-z\\.]*[a-z]$", RegexOptions.Compiled, TimeSpan.FromMilliseconds(200));

        public static bool IsValidEmail(this string email)
        {
            try
            {
                // GetAscii throws on null, empty or invalid input, and a match that runs past the
                // timeout throws too; the catch turns each of these into false.
                string normalizedEmail = new IdnMapping().GetAscii(email);
                return !string.IsNullOrEmpty(normalizedEmail) && _emailRegex.IsMatch(normalizedEmail);
            }
            catch
            {
                return false;
            }
        }
    }
}
