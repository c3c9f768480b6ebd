using System.Globalization;

namespace Calvelix.Utilities.Localization;

/// <summary>
/// Language codes in the form the translation platform (Crowdin) uses: the two-letter language,
/// with the region kept only for languages whose variants differ ("pt-BR", "zh-TW").
/// </summary>
public static class CultureInfoMapper
{
    public static string MapToCrowdinLanguageFormat(CultureInfo culture)
    {
        var language = culture.TwoLetterISOLanguageName;
        if (language is not ("pt" or "zh") || culture.IsNeutralCulture)
        {
            return language;
        }

        return culture.Name;
    }
}
