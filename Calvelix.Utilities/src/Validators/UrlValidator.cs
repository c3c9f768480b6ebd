/*
 * Reports whether a string is a well-formed absolute URI; relative paths give false.
 */
using System;

namespace Calvelix.Utilities.Validators
{
    public static class UrlValidator
    {
        public static bool IsValidUrl(this string value)
        {
            return Uri.IsWellFormedUriString(value, UriKind.Absolute);
        }
    }
}
