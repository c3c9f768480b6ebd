/*
 * At service start, reads the stored language through a MediatR query and applies the resulting
 * culture to the translation resources. The manager subscribes itself to the event aggregator in
 * its constructor, so it can only react to ServiceStarted events published after it has been
 * created.
 */
using MediatR;
using Calvelix.AntivirusService.Features.Localization.Queries;
using Calvelix.AntivirusService.Features.Localization.Services;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.Localization.ProcessManagers;

public class LanguageInitializationManager : IHandle<ServiceStarted>
{
	private readonly ITranslationsUpdater _translationsUpdater;
	private readonly ISender _requestSender;

	public LanguageInitializationManager(ITranslationsUpdater translationsUpdater,
		ISender requestSender,
		IEventAggregator eventAggregator)
	{
		_translationsUpdater = translationsUpdater;
		_requestSender = requestSender;
		eventAggregator.Subscribe(this, true);
	}

	public async Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
	{
		var currentLanguageQuery = new CurrentLanguageQuery();
		// The query runs with CancellationToken.None, so the event's token cannot cancel the
		// language lookup.
		var selectedCulture = await _requestSender.Send(currentLanguageQuery, CancellationToken.None);
		_translationsUpdater.UpdateTranslationsCulture(selectedCulture);
	}
}
