/*
 * Stores the enable-on-startup setting for scheduled scans from the command, then publishes
 * ScheduleScanStartUpConfigurationChanged. That event carries no values, so listeners get the new
 * setting from the settings repository.
 */
using MediatR;
using TelleRen.Persistence.Contracts.ScheduledScans;
using Calvelix.AntivirusService.Features.ScheduledScans.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ScheduledScans.Commands.Handlers;

public class ScheduledScansStartupConfigurationCommandHandler : IRequestHandler<ConfigureScheduledScansStartupCommand>
{
    private readonly IScheduledScansSettingsRepository _scheduledScansSettingsRepository;
    private readonly IEventAggregator _eventAggregator;

    public ScheduledScansStartupConfigurationCommandHandler(IScheduledScansSettingsRepository scheduledScansSettingsRepository,
        IEventAggregator eventAggregator)
    {
        _scheduledScansSettingsRepository = scheduledScansSettingsRepository;
        _eventAggregator = eventAggregator;
    }

    public async Task Handle(ConfigureScheduledScansStartupCommand request, CancellationToken cancellationToken)
    {
        await _scheduledScansSettingsRepository.SetShouldEnableScheduledScansOnStartup(request.ShouldStartScheduledScansOnStartup);
        // Published only after the write completes. The cancellation token is passed to the
        // publish but not to the repository write.
        await _eventAggregator.PublishAsync(new ScheduleScanStartUpConfigurationChanged(), cancellationToken);
    }
}
