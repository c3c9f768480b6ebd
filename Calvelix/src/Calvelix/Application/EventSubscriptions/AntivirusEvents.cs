/*
 * Bridges antivirus infrastructure events to the Caliburn.Micro event aggregator so that UI-side
 * handlers receive them as messages. Connection events from the hub connection manager are wrapped
 * in domain messages. Setup progress events and message bridge messages are republished as the
 * same objects that were raised. Nothing flows until SubscribeToEvents runs, and each call adds
 * another full set of handlers.
 */
using Caliburn.Micro;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Infrastructure.Antivirus.Setup;
using Calvelix.Infrastructure.Common.ServiceCommunication.Events;

namespace Calvelix.Application.EventSubscriptions
{
    public class AntivirusEvents
    {
        private readonly IAntivirusHubConnectionManager _antivirusConnectionManager;
        private readonly IAntivirusSetupProcessManager _antivirusSetupProcessManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IAntivirusMessageBridgeClient _messageBridgeClient;
        private readonly IScanClient _scanClient;

        public AntivirusEvents(
            IEventAggregator eventAggregator,
            IAntivirusHubConnectionManager antivirusConnectionManager,
            IAntivirusSetupProcessManager antivirusSetupProcessManager,
            IAntivirusMessageBridgeClient messageBridgeClient,
            IScanClient scanClient)
        {
            _eventAggregator = eventAggregator;
            _antivirusConnectionManager = antivirusConnectionManager;
            _antivirusSetupProcessManager = antivirusSetupProcessManager;
            _messageBridgeClient = messageBridgeClient;
            _scanClient = scanClient;
        }

        public void SubscribeToEvents()
        {
            // The publish task is not awaited, so the code raising the event continues without
            // waiting for subscribers.
            _antivirusConnectionManager.ConnectionStatusChanged += (_, status) => _eventAggregator.PublishOnUIThreadAsync(new AntivirusServiceAvailabilityChanged(status));
            // Only the Exception carried by the event args is passed on, not the args object
            // itself.
            _antivirusConnectionManager.ConnectionStartFailed += (_, exception) => _eventAggregator.PublishOnUIThreadAsync(new AntivirusConnectionStartFailed(exception.Exception));
            _antivirusConnectionManager.ConnectionRestartFailed += (_, exception) => _eventAggregator.PublishOnUIThreadAsync(new AntivirusConnectionRestartFailed(exception.Exception));

            // Setup events are published unchanged, so subscribers must handle the exact types the
            // setup process manager raises rather than wrapper messages.
            _antivirusSetupProcessManager.SetupStarted += (_, setupStarted) => _eventAggregator.PublishOnUIThreadAsync(setupStarted);
            _antivirusSetupProcessManager.StepStarted += (_, stepStarted) => _eventAggregator.PublishOnUIThreadAsync(stepStarted);
            _antivirusSetupProcessManager.StepFinished += (_, stepFinished) => _eventAggregator.PublishOnUIThreadAsync(stepFinished);
            _antivirusSetupProcessManager.SetupFinished += (_, setupFinished) => _eventAggregator.PublishOnUIThreadAsync(setupFinished);
            // The bridge message is published as is, so its runtime type decides which IHandle
            // subscribers receive it.
            _messageBridgeClient.MessagePublished += (_, message) => _eventAggregator.PublishOnUIThreadAsync(message);
        }
    }
}
