/*
 * Message-handling notifier that reports only handler failures to analytics. The publishing,
 * before-handling and after-handling hooks return completed tasks and do nothing. A failure is
 * logged with the exception and the full names of the message and handler types, but only while
 * the feature flag checked first is enabled.
 */
using System;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Features.FeaturesAvailability.Services;
using Calvelix.Messaging.Notifiers;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.AntivirusService.Messaging.Notifiers
{
    public class AppCenterMessageHandlingNotifier : IMessageHandlingNotifier
    {
        private readonly IAnalyticsLogger _analyticsLogger;
        private readonly IFeatureAvailabilityService _featureAvailabilityService;

        public AppCenterMessageHandlingNotifier(IAnalyticsLogger analyticsLogger,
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
            // The flag is queried again on each failure; when it is off, this notifier does not
            // report the exception.
            if (!await _featureAvailabilityService.IsFeatureEnabled("feature_antivirus_centralized_analytics")) return;
            _analyticsLogger.Error(exception, new PropertyDictionary
            {
                { "MessageType", typeof(TMessage).FullName },
                { "HandlerType", handlerType.FullName }
            });
        }
    }
}
