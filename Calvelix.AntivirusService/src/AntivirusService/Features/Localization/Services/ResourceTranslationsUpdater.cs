/*
 * Applies a culture by assigning the static Texts.Culture, so the choice is process-wide rather
 * than per caller.
 */
using System.Globalization;
using Calvelix.AntivirusService.Resources.Translations;

namespace Calvelix.AntivirusService.Features.Localization.Services;

public class ResourceTranslationsUpdater : ITranslationsUpdater
{
	public void UpdateTranslationsCulture(CultureInfo cultureInfo)
	{
		Texts.Culture = cultureInfo;
	}
}
