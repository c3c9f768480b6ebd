/*
 * Checks whether a string looks like an email address. The text is mapped from IDN to ASCII and
 * then matched against a fixed pattern, and any failure on the way, including a null input, yields
 * false.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Calvelix.Utilities.Validators
{
    public static class EmailValidator
    {
        public static bool IsValidEmail(this string email)
        {
            try
            {
                if (new IdnMapping().GetAscii(email) is { } idn && !string.IsNullOrEmpty(idn))
                {
                    return IsEmail.IsMatch(idn);
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The 200 ms timeout throws RegexMatchTimeoutException, which the catch above turns into
        /// false.
        /// </summary>
        private static readonly Regex IsEmail = new Regex(
            @"^(?("")("".+?(?<!\\)""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$",
            RegexOptions.Compiled, TimeSpan.FromMilliseconds(200));
    }
}
