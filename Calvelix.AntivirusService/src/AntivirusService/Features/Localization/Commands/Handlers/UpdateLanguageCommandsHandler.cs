/*
 * Handles a request to change the UI language. A culture name equal to the stored one is ignored.
 * Otherwise the handler builds the culture, switches the translations to it, stores the name and
 * publishes LanguageUpdated. The stored name stays unchanged if building the culture throws,
 * because that happens before anything is saved.
 */
using MediatR;
using Calvelix.AntivirusService.Features.Localization.Events;
using Calvelix.AntivirusService.Features.Localization.Services;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.Messaging;
using System.Globalization;

namespace Calvelix.AntivirusService.Features.Localization.Commands.Handlers;

public class UpdateLanguageCommandsHandler : IRequestHandler<UpdateLanguageCommand>
{
    private readonly ITranslationsUpdater _translationsUpdater;
    private readonly IAntivirusSettingsRepository _settingsRepository;
    private readonly IEventAggregator _eventAggregator;

    public UpdateLanguageCommandsHandler(ITranslationsUpdater translationsUpdater, IAntivirusSettingsRepository settingsRepository, IEventAggregator eventAggregator)
    {
        _translationsUpdater = translationsUpdater;
        _settingsRepository = settingsRepository;
        _eventAggregator = eventAggregator;
    }

    public async Task Handle(UpdateLanguageCommand request, CancellationToken cancellationToken)
    {
        var currentCultureName = await _settingsRepository.GetCultureName();
        // This is a case-sensitive ordinal string comparison, so "en-us" against a stored "en-US"
        // does not match and goes through the full update.
        if (request.CultureName == currentCultureName)
        {
            return;
        }

        // A name the runtime does not recognise makes the CultureInfo constructor throw, which
        // ends the handler before translations or settings change.
        var culture = new CultureInfo(request.CultureName);

        _translationsUpdater.UpdateTranslationsCulture(culture);

        await _settingsRepository.SaveCultureName(request.CultureName);

        var domainEvent = new LanguageUpdated { Culture = culture };

        // CancellationToken.None is passed, so the request's token does not cancel publishing once
        // the new name has been saved.
        await _eventAggregator.PublishAsync(domainEvent, CancellationToken.None);
    }
}
