using System.Globalization;
using Calvelix.AntivirusService.Resources.Translations;

namespace Calvelix.AntivirusService.Features.Localization.Services;

/// <summary>
/// Contract of ResourceTranslationsUpdater, as its callers use it.
/// </summary>
public interface ITranslationsUpdater
{
    void UpdateTranslationsCulture(CultureInfo cultureInfo);
}
