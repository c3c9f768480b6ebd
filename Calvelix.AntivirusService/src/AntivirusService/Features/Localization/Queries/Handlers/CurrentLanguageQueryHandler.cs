/*
 * Answers the current-language query by reading the stored culture name from the settings
 * repository and turning it into a CultureInfo.
 */
using System.Globalization;
using MediatR;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.AntivirusService.Features.Localization.Queries;

namespace Calvelix.AntivirusService.Features.Localization.Queries.Handlers;

public class CurrentLanguageQueryHandler : IRequestHandler<CurrentLanguageQuery, CultureInfo>
{
	private static readonly CultureInfo _defaultCulture = CultureInfo.InvariantCulture;
	private readonly IAntivirusSettingsRepository _settingsRepository;

	public CurrentLanguageQueryHandler(IAntivirusSettingsRepository settingsRepository)
	{
		_settingsRepository = settingsRepository;
	}

	public async Task<CultureInfo> Handle(CurrentLanguageQuery request, CancellationToken cancellationToken)
	{
		var cultureName = await _settingsRepository.GetCultureName();

		// A null or empty stored name yields the invariant culture, for example on a fresh install
		// with no saved setting. Any other name, such as "de-DE", is passed unchanged to the
		// CultureInfo constructor.
		return string.IsNullOrEmpty(cultureName) ? _defaultCulture : new CultureInfo(cultureName);
	}
}
