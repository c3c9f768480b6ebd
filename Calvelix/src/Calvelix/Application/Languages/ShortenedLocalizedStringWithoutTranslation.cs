/*
 * Formats a message that is used as it is, not looked up as a resource key, and cuts each
 * argument's string form to 150 characters plus "...". For example, a 200-character argument
 * becomes its first 150 characters followed by "...". Unlike the base class, the result is not
 * cached.
 */
using System.Globalization;
using System.Linq;

namespace Calvelix.Application.Languages;

public class ShortenedLocalizedStringWithoutTranslation : LocalizedString
{
    private const int MaxArgumentLength = 150;

    public ShortenedLocalizedStringWithoutTranslation(string messageWithoutTranslation, params object[] formatArgs)
        : base(messageWithoutTranslation, formatArgs)
    {
    }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, TextsPropertyName, FormatArgs.Select(ShortenedToString).ToArray());
    }

    private static string ShortenedToString(object o)
    {
        var objAsString = o.ToString();

        if (objAsString == null || objAsString.Length <= MaxArgumentLength)
        {
            return objAsString;
        }

        return objAsString.Substring(0, MaxArgumentLength) + "...";
    }
}
