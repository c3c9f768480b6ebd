/*
 * Removes quarantined threats older than a retention period, but only after auto-delete has been
 * on for longer than that period. The auto-delete start time in the settings repository acts as
 * the switch: null means off. On service start, a stored time restarts the auto-delete controller.
 * Each interval event then compares the time since switch-on with the retention period read from
 * options at construction. Once the period is exceeded, the remover resolves threats found before
 * now minus that period.
 */
using System.Threading;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Features.Quarantine.Controllers;
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.Quarantine.Options;
using Calvelix.AntivirusService.Features.Quarantine.Resolvers;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.Features.Quarantine.Managers;

public class QuarantineAutoDeleteManager :
    IHandle<QuarantineAutoDeleteIntervalPassed>,
    IHandle<ServiceStarted>
{
    private readonly TimeSpan _threatRetentionPeriod;
    private readonly IAntivirusSettingsRepository _antivirusSettingsRepository;
    private readonly IThreatsRemover _threatsRemover;
    private readonly ITimeProvider _timeProvider;
    private readonly IAutoDeleteController _autoDeleteController;

    public QuarantineAutoDeleteManager(
        QuarantineOptions quarantineOptions,
        IAntivirusSettingsRepository antivirusSettingsRepository,
        IThreatsRemover threatsRemover,
        ITimeProvider timeProvider,
        IAutoDeleteController autoDeleteController,
        IEventAggregator eventAggregator)
    {
        _threatRetentionPeriod = quarantineOptions.ThreatRetentionPeriod;
        _antivirusSettingsRepository = antivirusSettingsRepository;
        _threatsRemover = threatsRemover;
        _timeProvider = timeProvider;
        _autoDeleteController = autoDeleteController;
        // Subscribing in the constructor means events reach this instance as soon as it is built.
        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(QuarantineAutoDeleteIntervalPassed message, CancellationToken cancellationToken)
    {
        var autoDeleteTurnOnTime = await GetAutoDeleteTurnOnTime();
        // A null start time means auto-delete is off, so nothing is removed on this tick.
        if (autoDeleteTurnOnTime is not { } autoDeleteStartedAt)
        {
            return;
        }

        var currentTime = _timeProvider.NowUtc();
        var timeSinceAutoDeleteWasTurnedOn = currentTime - autoDeleteStartedAt;
        // The comparison is strict: with a 30-day period, an elapsed time of exactly 30 days still
        // returns, and removal begins only once the elapsed time is past 30 days.
        bool isAutoDeletePeriodPast = _threatRetentionPeriod < timeSinceAutoDeleteWasTurnedOn;
        if (!isAutoDeletePeriodPast)
        {
            return;
        }

        // The cutoff is now minus the period; at day 100 with a 30-day period it is day 70, and
        // threats found earlier than day 70 are resolved.
        var removalStartTime = currentTime.Add(-_threatRetentionPeriod);
        await _threatsRemover.ResolveThreatsFoundEarlierThan(removalStartTime);
    }

    public async Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
    {
        // The controller is started only when auto-delete was left on; nothing here stops it when
        // the setting is off.
        if (await GetAutoDeleteTurnOnTime() is not null)
        {
            await _autoDeleteController.Start();
        }
    }

    private Task<DateTime?> GetAutoDeleteTurnOnTime()
    {
        return _antivirusSettingsRepository.GetQuarantineAutoDeleteStartedAt();
    }
}
