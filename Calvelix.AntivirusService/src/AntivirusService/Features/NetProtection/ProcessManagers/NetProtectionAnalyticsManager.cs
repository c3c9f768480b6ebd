using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.AntivirusService.Features.NetProtection.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.AntivirusService.Features.NetProtection.ProcessManagers;

/// <summary>
/// Forwards web protection start and initialization failures to analytics.
/// </summary>
public class NetProtectionAnalyticsManager :
    IHandle<NetProtectionStartFailed>,
    IHandle<NetProtectionInitializationFailed>
{
    private readonly IAnalyticsLogger _analyticsLogger;

    public NetProtectionAnalyticsManager(IAnalyticsLogger analyticsLogger, IEventAggregator eventAggregator)
    {
        _analyticsLogger = analyticsLogger;

        // Strong reference, so the aggregator keeps this handler alive with no other owner.
        eventAggregator.Subscribe(this, weakReference: false);
    }

    public Task HandleAsync(NetProtectionStartFailed message, CancellationToken cancellationToken)
    {
        // Reason is sent as its enum name, so renaming a member changes the value recorded in
        // analytics.
        _analyticsLogger.Event("Av_NetProtection_StartFailed", new PropertyDictionary
        {
            { "Reason", message.Reason.ToString() }
        });

        // Refusals (subscription, licence, certificate) carry no exception; engine errors do.
        if (message.Reason is NetProtectionStartFailureReason.EngineError or NetProtectionStartFailureReason.EngineConnection
            && message.Exception is not null)
        {
            _analyticsLogger.Error(message.Exception);
        }

        // Logging is synchronous; the completed task only satisfies the async handler signature.
        return Task.CompletedTask;
    }

    public Task HandleAsync(NetProtectionInitializationFailed message, CancellationToken cancellationToken)
    {
        _analyticsLogger.Event("Av_NetProtection_InitializationFailed", new PropertyDictionary
        {
            { "Reason", message.Reason.ToString() }
        });

        return Task.CompletedTask;
    }
}
