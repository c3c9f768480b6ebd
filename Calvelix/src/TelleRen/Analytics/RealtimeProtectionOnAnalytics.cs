/*
 * Sends a realtime-protection-on report at a fixed interval for as long as protection stays on.
 * Status-change events and service availability changes both feed one method. That method starts
 * the repeating timer when the status is On and stops it otherwise. When the service becomes
 * available, the current status is fetched first. When it becomes unavailable, the status is
 * treated as Unknown, which stops the timer.
 */
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Domain.Concurrency;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;

namespace TelleRen.Analytics;

public class RealtimeProtectionOnAnalytics : IHandle<RealtimeProtectionChanged>, IHandle<AntivirusServiceAvailabilityChanged>
{
    private readonly IRealtimeProtectionClient _realtimeProtectionClient;
    private readonly IAnalyticsController _analyticsController;
    private readonly ITimerObsolete _realtimeProtectionOnTimer;
    private readonly AntivirusAnalyticsOptions _options;

    public RealtimeProtectionOnAnalytics(
        IRealtimeProtectionClient realtimeProtectionClient,
        IAnalyticsController analyticsController,
        ITimerObsolete realtimeProtectionOnTimer,
        AntivirusAnalyticsOptions options)
    {
        _realtimeProtectionClient = realtimeProtectionClient;
        _analyticsController = analyticsController;
        _realtimeProtectionOnTimer = realtimeProtectionOnTimer;
        _options = options;
    }

    public async Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        if (!message.IsAvailable)
        {
            HandleRealtimeOnReportingTimer(RealtimeProtectionStatus.Unknown);
            return;
        }

        var realtimeProtectionStatusResult = await _realtimeProtectionClient.GetRealtimeProtectionStatus();
        // If the status query fails, the timer is left as it was.
        realtimeProtectionStatusResult.OnSuccess(HandleRealtimeOnReportingTimer);
    }

    public Task HandleAsync(RealtimeProtectionChanged message, CancellationToken cancellationToken)
    {
        HandleRealtimeOnReportingTimer(message.Status);
        return Task.CompletedTask;
    }

    private void HandleRealtimeOnReportingTimer(RealtimeProtectionStatus status)
    {
        // Any status other than On, including Off and Unknown, stops the reports.
        if (status != RealtimeProtectionStatus.On)
        {
            _realtimeProtectionOnTimer.Stop();
        }
        else
        {
            // Start is called again for every On status received, including a repeated On.
            _realtimeProtectionOnTimer.Start(_options.RealtimeOnReportInterval, TriggerRealtimeProtectionOn, true);
        }
    }

    private Task TriggerRealtimeProtectionOn()
    {
        // Each tick sends a single app-status event with no label or value.
        _analyticsController.TriggerAppStatusEvent("RealtimeProtectionOn").Forget();
        return Task.CompletedTask;
    }
}
