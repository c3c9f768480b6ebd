/*
 * Reports message handler failures to analytics. The publishing, before-handling and
 * after-handling hooks do nothing and complete at once, so the only work here happens when a
 * handler fails.
 */
using Calvelix.Messaging.Notifiers;
using Calvelix.Utilities.Windows.Analytics;
using System.Threading.Tasks;
using System;
using Calvelix.AntivirusService.Features.FeaturesAvailability.Services;

namespace Calvelix.AntivirusService.Messaging.Notifiers;

public class AnalyticsMessageHandlingNotifier : IMessageHandlingNotifier
{
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly IFeatureAvailabilityService _featureAvailabilityService;

    public AnalyticsMessageHandlingNotifier(
        IAnalyticsLogger analyticsLogger,
        IFeatureAvailabilityService featureAvailabilityService)
    {
        _analyticsLogger = analyticsLogger;
        _featureAvailabilityService = featureAvailabilityService;
    }

    public Task PublishingMessage<TMessage>()
    {
        return Task.CompletedTask;
    }

    public Task BeforeMessageHandling<TMessage>(Type handlerType)
    {
        return Task.CompletedTask;
    }

    public Task AfterMessageHandled<TMessage>(Type handlerType, TimeSpan duration)
    {
        return Task.CompletedTask;
    }

    public async Task FailedToHandleMessage<TMessage>(Type handlerType, Exception exception)
    {
        // The feature flag is queried on each failure; while it is disabled, the failure is not
        // reported.
        if (!await _featureAvailabilityService.IsFeatureEnabled("feature_antivirus_centralized_analytics"))
        {
            return;
        }

        // The properties carry the full names of the message type and handler type, so a reported
        // exception can be traced to the handler that threw it.
        _analyticsLogger.Error(exception,
            new PropertyDictionary
        {
            { "MessageType", typeof(TMessage).FullName },
            { "HandlerType", handlerType.FullName }
        });
    }
}
