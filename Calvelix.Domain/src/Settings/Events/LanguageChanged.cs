/*
 * Immutable message holding the culture selected as the new language.
 */
using System.Globalization;

namespace Calvelix.Domain.Settings.Events;

public class LanguageChanged
{
    public LanguageChanged(CultureInfo culture)
    {
        Culture = culture;
    }

    public CultureInfo Culture { get; }
}
