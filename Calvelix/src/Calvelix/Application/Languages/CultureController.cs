using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Application.Resources;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Languages;

namespace Calvelix.Application.Languages;

/// <summary>
/// The UI cultures the app has texts for (English, its neutral texts, and each culture with
/// translated texts), the one the user chose (saved in the settings), and switching between them.
/// With no saved choice, the first of the user's preferred languages that the app has is used,
/// else English.
/// </summary>
public class CultureController : ICultureController
{
    private static readonly CultureInfo DefaultCulture = new("en");

    private readonly SettingsStorage _settingsStorage;
    private readonly IPreferredLanguagesProvider _preferredLanguagesProvider;
    private List<CultureInfo>? _availableCultures;

    public CultureController(SettingsStorage settingsStorage, IPreferredLanguagesProvider preferredLanguagesProvider)
    {
        _settingsStorage = settingsStorage;
        _preferredLanguagesProvider = preferredLanguagesProvider;
    }

    public event EventHandler<CultureInfo>? CultureChanged;

    /// <summary>
    /// All cultures are scanned only once; later calls get the same list.
    /// </summary>
    public List<CultureInfo> GetAvailableCultures() => _availableCultures ??= FindAvailableCultures();

    public async Task<CultureInfo> GetCurrentCulture()
    {
        var available = GetAvailableCultures();
        var savedName = await _settingsStorage.GetCultureName();
        var saved = available.FirstOrDefault(culture => culture.Name.Equals(savedName, StringComparison.OrdinalIgnoreCase));
        // A saved name that is no longer available falls through to the preferred languages.
        if (!string.IsNullOrEmpty(savedName) && saved != null)
        {
            return saved;
        }

        // For each preferred language an exact name wins over the language alone. Preferred
        // "de-AT" with only "de" available gives "de".
        return _preferredLanguagesProvider.GetPreferredLanguages()
                   .Select(preferred => available.FirstOrDefault(culture => culture.Name == preferred.Name)
                                        ?? available.FirstOrDefault(culture => culture.Name == preferred.TwoLetterISOLanguageName))
                   .FirstOrDefault(culture => culture != null)
               ?? DefaultCulture;
    }

    public Task SaveCurrentCulture(CultureInfo value) => _settingsStorage.SaveCultureName(value.Name);

    public void ChangeCulture(CultureInfo culture)
    {
        // The default covers threads that have not set their own UI culture. The current thread is
        // also set in case it has.
        CultureInfo.DefaultThreadCurrentUICulture = culture;
        Thread.CurrentThread.CurrentUICulture = culture;
        // Set on the resource classes as well, since their lookups use this Culture once it is
        // set.
        Texts.Culture = culture;
        UntranslatableTexts.Culture = culture;

        CultureChanged?.Invoke(this, culture);
    }

    private static List<CultureInfo> FindAvailableCultures()
    {
        var cultures = new List<CultureInfo> { DefaultCulture };
        foreach (var culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures | CultureTypes.SpecificCultures))
        {
            if (culture.Equals(CultureInfo.InvariantCulture) || culture.Name == DefaultCulture.Name)
            {
                continue;
            }

            if (HasTranslatedTexts(culture))
            {
                cultures.Add(culture);
            }
        }

        return cultures;
    }

    private static bool HasTranslatedTexts(CultureInfo culture)
    {
        try
        {
            // With tryParents false a culture counts only with its own texts, so "de-DE" is not
            // listed just because "de" is.
            return Texts.ResourceManager.GetResourceSet(culture, createIfNotExists: true, tryParents: false) != null;
        }
        catch (MissingManifestResourceException)
        {
            return false;
        }
    }
}
