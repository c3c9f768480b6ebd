/*
 * Handles the command that sets whether realtime protection starts at startup. It turns the
 * request's flag into an On or Off status, stores that status through the settings repository, and
 * then publishes a RealtimeStartUpConfigurationChanged event. The store is awaited before the
 * publish, so the write has finished by the time the event goes out.
 */
using MediatR;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;
using TelleRen.Persistence.Contracts.RealtimeProtection;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.Commands.Handlers;

public class RealtimeProtectionStartupConfigurationCommandHandler : IRequestHandler<ConfigureRealtimeProtectionStartupCommand>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IAntivirusSettingsRepository _antivirusSettingsRepository;

    public RealtimeProtectionStartupConfigurationCommandHandler(IAntivirusSettingsRepository antivirusSettingsRepository,
        IEventAggregator eventAggregator)
    {
        _antivirusSettingsRepository = antivirusSettingsRepository;
        _eventAggregator = eventAggregator;
    }

    public async Task Handle(ConfigureRealtimeProtectionStartupCommand request, CancellationToken cancellationToken)
    {
        await SetRealtimeProtectionStatus(request.ShouldStartRealtimeProtectionOnStartup);

        await _eventAggregator.PublishAsync(new RealtimeStartUpConfigurationChanged(), cancellationToken);
    }

    private async Task SetRealtimeProtectionStatus(bool isRealtimeEnabled)
    {
        // True maps to On and false maps to Off, so this handler never stores any other status,
        // such as Snoozed.
        var status = isRealtimeEnabled ? RealtimeProtectionStatus.On : RealtimeProtectionStatus.Off;

        await _antivirusSettingsRepository.SetRealtimeProtectionStatus(status);
    }
}
