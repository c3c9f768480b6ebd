/*
 * Turns realtime-protection start failures and behaviour-detected threats into analytics records.
 * The class subscribes itself to the event aggregator when it is constructed, so it receives both
 * event types with no further wiring. Each handler writes synchronously to the analytics logger
 * and returns a completed task.
 */
using System.Threading;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;
using TelleRen.Core.Contracts.RealtimeProtection.Models;
using Calvelix.Messaging;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.AntivirusService.Features.RealtimeProtection.ProcessManagers;

public class RealtimeProtectionAnalyticsManager : IHandle<RealtimeProtectionStartFailed>, IHandle<BehaviorThreatFound>
{
    private readonly IAnalyticsLogger _analyticsLogger;

    public RealtimeProtectionAnalyticsManager(IAnalyticsLogger analyticsLogger, IEventAggregator eventAggregator)
    {
        _analyticsLogger = analyticsLogger;

        // The subscription happens in the constructor, so handling starts as soon as the container
        // creates the single registered instance.
        eventAggregator.Subscribe(this, weakReference: false);
    }

    public Task HandleAsync(BehaviorThreatFound message, CancellationToken cancellationToken)
    {
        // Only the malware name is attached, so nothing else about the threat reaches analytics.
        _analyticsLogger.Event("Av_RealtimeProtection_BehaviorThreatFound", new PropertyDictionary
        {
            {"MalwareName", message.MalwareName}
        });

        return Task.CompletedTask;
    }

    public Task HandleAsync(RealtimeProtectionStartFailed message, CancellationToken cancellationToken)
    {
        // The enum is sent as its member name via ToString, not as its numeric value.
        _analyticsLogger.Event("Av_RealtimeProtection_StartFailed", new PropertyDictionary()
        {
            {"Reason", message.Reason.ToString()}
        });

        // An expired-subscription refusal is logged only as an event; the exception is sent as an analytics
        // error only for other reasons and only when one is present.
        if (message.Reason != RealtimeProtectionStartFailureReason.ExpiredSubscription && message.Exception is not null)
            _analyticsLogger.Error(message.Exception);
        
        return Task.CompletedTask;
    }
}
