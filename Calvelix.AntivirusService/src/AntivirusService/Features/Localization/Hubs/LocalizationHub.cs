/*
 * Receives a client's language change and forwards the culture name, untouched, as an
 * UpdateLanguageCommand sent through MediatR.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Localization.Hubs;
using Calvelix.AntivirusService.Features.Localization.Commands;

namespace Calvelix.AntivirusService.Features.Localization.Hubs;

public class LocalizationHub : ILocalizationHubSever
{
	private readonly ISender _requestSender;

	public LocalizationHub(ISender requestSender)
	{
		_requestSender = requestSender;
	}

	public async Task UpdateLanguage(string cultureName)
	{
		await _requestSender.Send(new UpdateLanguageCommand { CultureName = cultureName });
	}
}
