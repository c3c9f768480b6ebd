/*
 * Subscribes to process messages for the main window once the application has started, and
 * republishes each incoming message on the event aggregator. HandleAsync runs when AppInitialized
 * arrives, gets the main window handle and registers MessageHandler as the callback. A failed
 * subscription is reported as an analytics event.
 */
using System.Threading;
using Caliburn.Micro;
using Calvelix.Common.Application.Wrappers;
using Calvelix.Common.Messages;
using Calvelix.Infrastructure.Features.ProcessMessaging.Clients;
using Calvelix.Infrastructure.Features.ProcessMessaging.Messages;
using Calvelix.Common.ProcessMessaging.Analytics;
using Calvelix.Utilities;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Common.ProcessMessaging.Managers
{
    public class ProcessMessageCallbackRegistrationManager : IHandle<AppInitialized>
    {
        private readonly IProcessMessageClient _processMessageClient;
        private readonly IEventAggregator _eventAggregator;
        private readonly IApplication _application;
        private readonly IAnalyticsLogger _analyticsLogger;

        public ProcessMessageCallbackRegistrationManager(
            IEventAggregator eventAggregator,
            IProcessMessageClient processMessageClient,
            IApplication application,
            IAnalyticsLogger analyticsLogger)
        {
            _application = application;
            _eventAggregator = eventAggregator;
            _processMessageClient = processMessageClient;
            _analyticsLogger = analyticsLogger;
        }

        public Task HandleAsync(AppInitialized appInitialized, CancellationToken cancellationToken)
        {
            var handle = _application.GetMainWindowHandle();
            // Without a main window handle, nothing is subscribed and no failure event is logged.
            if (handle == null) return Task.CompletedTask;

            _processMessageClient.Subscribe(handle.Value, MessageHandler)
                .OnFailure(_ => _analyticsLogger.Event(AnalyticEventNames.FailedToSubscribe));

            return Task.CompletedTask;
        }

        private async Task MessageHandler(IProcessMessage message)
        {
            // CancellationToken.None is passed because the handler has no token of its own to
            // forward.
            await _eventAggregator.PublishOnCurrentThreadAsync(message, CancellationToken.None);
        }
    }
}
