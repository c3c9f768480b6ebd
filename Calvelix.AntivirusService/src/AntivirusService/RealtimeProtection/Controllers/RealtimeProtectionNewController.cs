/*
 * Switches real-time protection on, off or into snooze, each time recording the status through the
 * settings repository and then driving the scanner. TurnOn first asks the subscription provider
 * whether it has expired. If it has, TurnOn publishes a start-failed event and returns, changing
 * neither the stored status nor the scanner. TurnOff persists Off before stopping the scanner,
 * while TurnOffWithoutPersisting only stops the scanner and leaves the stored status as it was.
 * Snooze stores the Snoozed status and a snooze record before passing the same duration to the
 * scanner.
 */
using System;
using System.Threading.Tasks;
using NLog;
using TelleRen.Core.Contracts.RealtimeProtection;
using TelleRen.Persistence.Repositories;
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;
using Calvelix.AntivirusService.RealtimeProtection.Events;
using Calvelix.AntivirusService.Subscription;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;

namespace Calvelix.AntivirusService.RealtimeProtection.Controllers;

public class RealtimeProtectionNewController : IRealtimeProtectionController
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly IRealtimeProtectionScanner realtimeProtectionScanner;
    private readonly IAntivirusSettingsRepository antivirusSettingsRepository;
    private readonly IAntivirusSubscriptionExpirationInfoProvider subscriptionExpirationInfoProvider;
    private readonly ITimeProvider timeProvider;
    private readonly IEventAggregator eventAggregator;

    public RealtimeProtectionNewController(
        IRealtimeProtectionScanner realtimeProtectionScanner,
        IAntivirusSettingsRepository antivirusSettingsRepository,
        IAntivirusSubscriptionExpirationInfoProvider subscriptionExpirationInfoProvider,
        ITimeProvider timeProvider,
        IEventAggregator eventAggregator)
    {
        this.realtimeProtectionScanner = realtimeProtectionScanner;
        this.antivirusSettingsRepository = antivirusSettingsRepository;
        this.subscriptionExpirationInfoProvider = subscriptionExpirationInfoProvider;
        this.timeProvider = timeProvider;
        this.eventAggregator = eventAggregator;
    }

    public async Task TurnOn()
    {
        Logger.Info("Turning on real-time protection");

        var isSubscriptionExpired = await subscriptionExpirationInfoProvider.IsExpired();

        // The early return means an expired subscription leaves both the stored status and the
        // scanner untouched; callers learn of the refusal only through the published event.
        if (isSubscriptionExpired)
        {
            Logger.Info("Trying to turn on real-time protection with expired subscription. Failed");
            await eventAggregator.PublishAsync(new RealtimeProtectionStartFailed());
            return;
        }

        // The status is written before the scanner starts, so if StartAsync throws, the stored
        // status already reads On.
        await antivirusSettingsRepository.SetRealtimeProtectionStatus(RealtimeProtectionStatus.On);
        await realtimeProtectionScanner.StartAsync();
    }

    public async Task TurnOff()
    {
        Logger.Info("Turning off real-time protection");

        await antivirusSettingsRepository.SetRealtimeProtectionStatus(RealtimeProtectionStatus.Off);
        await realtimeProtectionScanner.StopAsync();
    }

    /// <summary>
    /// Unlike TurnOff, the stored status stays as it was, so a later read of the settings still
    /// reports the previous status.
    /// </summary>
    public async Task TurnOffWithoutPersisting()
    {
        Logger.Info("Turning off real-time protection");

        await realtimeProtectionScanner.StopAsync();
    }

    public async Task Snooze(TimeSpan? snoozeTime)
    {
        Logger.Info($"Snoozing for {snoozeTime} ms");

        await antivirusSettingsRepository.SetRealtimeProtectionStatus(RealtimeProtectionStatus.Snoozed);
        // The snooze record pairs the start time, read from the time provider in UTC, with the
        // requested duration; a null duration is stored as null and handed unchanged to the
        // scanner.
        await antivirusSettingsRepository.SaveCurrentSnoozeInfo(new SnoozeInfo
        {
            SnoozedAt = timeProvider.NowUtc(),
            SnoozedFor = snoozeTime,
        });
        await realtimeProtectionScanner.SnoozeAsync(snoozeTime);
    }
}
