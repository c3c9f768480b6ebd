/*
 * Turns quarantine auto-delete on and off by storing a start timestamp in the settings repository,
 * toggling a scheduler of QuarantineAutoDeleteIntervalPassed events and publishing
 * QuarantineAutoDeleteStateChanged. The stored timestamp alone decides the state:
 * GetAutoDeleteStatus reports on exactly when it is non-null. Start keeps an existing timestamp
 * and Stop clears it, so repeated Start calls never move the recorded start.
 */
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.Quarantine.Models;
using Calvelix.AntivirusService.Features.Quarantine.Options;
using Calvelix.AntivirusService.Messaging.Scheduling;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;
using System;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Features.Quarantine.Controllers;

public class AutoDeleteController : IAutoDeleteController
{
    private readonly IEventAggregator _eventAggregator;
    private readonly ITimeProvider _timeProvider;
    private readonly IAntivirusSettingsRepository _antivirusSettingsRepository;
    /// <summary>
    /// Built once in the constructor with the configured check interval; Start and Stop only toggle
    /// it.
    /// </summary>
    private readonly IEventScheduler _autoDeleteIntervalPassedScheduler;

    public AutoDeleteController(
        IEventAggregator eventAggregator,
        ITimeProvider timeProvider,
        IEventSchedulerFactory eventSchedulerFactory,
        IAntivirusSettingsRepository antivirusSettingsRepository,
        QuarantineOptions quarantineOptions)
    {
        _eventAggregator = eventAggregator;
        _timeProvider = timeProvider;
        _antivirusSettingsRepository = antivirusSettingsRepository;
        _autoDeleteIntervalPassedScheduler = eventSchedulerFactory.CreateNew<QuarantineAutoDeleteIntervalPassed>(quarantineOptions.AutoDeleteCheckInterval);
    }

    public async Task<AutoDeleteStatus> GetAutoDeleteStatus()
    {
        var autoDeletedStartedAt = await _antivirusSettingsRepository.GetQuarantineAutoDeleteStartedAt();
        return new AutoDeleteStatus
        {
            IsOn = autoDeletedStartedAt != null,
            StartedAt = autoDeletedStartedAt
        };
    }

    public async Task Start()
    {
        // Only a missing timestamp is filled with the current UTC time; e.g. with 08:00 already
        // stored, Start at 10:00 keeps 08:00.
        var existingStartTime = await WasStarted();
        if (!existingStartTime)
        {
            await SaveAutoDeleteStartedAt(_timeProvider.NowUtc());
        }

        // Read again after the save so the published event carries the stored value, whether just
        // written or kept.
        var autoDeletedStartedAt = await _antivirusSettingsRepository.GetQuarantineAutoDeleteStartedAt();

        // Started and published on every call, even when auto-delete was already on.
        _autoDeleteIntervalPassedScheduler.Start();
        await PublishAutoDeleteStatusChanged(true, autoDeletedStartedAt);
    }

    public async Task Stop()
    {
        // Nulling the timestamp is what makes status queries report off afterwards.
        await SaveAutoDeleteStartedAt(null);

        _autoDeleteIntervalPassedScheduler.Stop();
        await PublishAutoDeleteStatusChanged(false, null);
    }

    private async Task<bool> WasStarted()
    {
        var autoDeletedStartedAt = await _antivirusSettingsRepository.GetQuarantineAutoDeleteStartedAt();
        return autoDeletedStartedAt != null;
    }

    private Task SaveAutoDeleteStartedAt(DateTime? autoDeletedStartedAt) 
        => _antivirusSettingsRepository.SaveQuarantineAutoDeleteStartedAt(autoDeletedStartedAt);

    private Task PublishAutoDeleteStatusChanged(bool isOn, DateTime? autoDeletedStartedAt) 
        => _eventAggregator.PublishAsync(new QuarantineAutoDeleteStateChanged(isOn, autoDeletedStartedAt));
}
