/*
 * Turns webcam protection on or off in answer to service, subscription, engine-connection and
 * feature events. Stops go straight to the protector. Starts pass through one gate that needs the
 * startup setting, a live subscription and the enabled feature flag. Each call carries a reason:
 * engine and feature events use StatusChanged, subscription events use Subscription, and service
 * start uses Synchronization.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using TelleRen.Persistence.Contracts.WebcamProtection;
using Calvelix.AntivirusService.Contracts.Common.Models;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.Subscription.Events;
using Calvelix.AntivirusService.Features.Subscription.Providers;
using Calvelix.AntivirusService.Features.WebcamProtection.Events;
using Calvelix.AntivirusService.Features.WebcamProtection.Protectors;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.WebcamProtection.ProcessManagers
{
    /// <summary>
    /// Of the seven handled events, four lead to a start attempt: engine connect, subscription
    /// activation, service start and feature enable. The other three lead to a stop: engine
    /// disconnect, subscription deactivation and feature disable.
    /// </summary>
    public class WebcamProtectionStartupManager : IHandle<ServiceStarted>, IHandle<AntivirusSubscriptionActivated>, IHandle<AntivirusSubscriptionDeactivated>,
        IHandle<WebcamProtectionFeatureEnabled>, IHandle<WebcamProtectionFeatureDisabled>, IHandle<AntivirusEngineDisconnected>, IHandle<AntivirusEngineConnected>
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IWebcamAccessProtector _webcamAccessProtector;
        private readonly IPrivacySettingsRepository _privacySettingsRepository;
        private readonly IAntivirusSubscriptionExpirationInfoProvider _subscriptionExpirationInfoProvider;

        public WebcamProtectionStartupManager(
            IWebcamAccessProtector webcamAccessProtector,
            IPrivacySettingsRepository privacySettingsRepository,
            IAntivirusSubscriptionExpirationInfoProvider subscriptionExpirationInfoProvider,
            IEventAggregator eventAggregator)
        {
            _webcamAccessProtector = webcamAccessProtector;
            _privacySettingsRepository = privacySettingsRepository;
            _subscriptionExpirationInfoProvider = subscriptionExpirationInfoProvider;

            eventAggregator.Subscribe(this);
        }

        public async Task HandleAsync(AntivirusEngineConnected message, CancellationToken cancellationToken)
        {
            await StartWebcamProtectionIfNeeded(ProtectionStatusChangeReason.StatusChanged);
        }

        public async Task HandleAsync(AntivirusEngineDisconnected message, CancellationToken cancellationToken)
        {
            _logger.Info("Stopping webcam protection epp engine disconnected.");
            await StopWebcamProtection(ProtectionStatusChangeReason.StatusChanged);
        }

        public Task HandleAsync(AntivirusSubscriptionActivated message, CancellationToken cancellationToken)
        {
            // The Subscription reason is also passed when the subscription is activated.
            return StartWebcamProtectionIfNeeded(ProtectionStatusChangeReason.Subscription);
        }

        public async Task HandleAsync(AntivirusSubscriptionDeactivated message, CancellationToken cancellationToken)
        {
            _logger.Info($"Stopping webcam protection subscription has expired.");
            await StopWebcamProtection(ProtectionStatusChangeReason.Subscription);
        }

        public Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
        {
            return StartWebcamProtectionIfNeeded(ProtectionStatusChangeReason.Synchronization);
        }

        public Task HandleAsync(WebcamProtectionFeatureDisabled message, CancellationToken cancellationToken)
        {
            _logger.Info($"Stopping webcam protection feature disabled.");
            return StopWebcamProtection(ProtectionStatusChangeReason.StatusChanged);
        }

        public Task HandleAsync(WebcamProtectionFeatureEnabled message, CancellationToken cancellationToken)
        {
            return StartWebcamProtectionIfNeeded(ProtectionStatusChangeReason.StatusChanged);
        }

        /// <summary>
        /// Stopping is not gated by any setting, so a stop reaches the protector even if it was
        /// never started. What Stop does in that case is left to the protector.
        /// </summary>
        private Task StopWebcamProtection(ProtectionStatusChangeReason statusChangeReason)
        {
            return _webcamAccessProtector.Stop(statusChangeReason);
        }

        /// <summary>
        /// All three values are read one after another on every call, so a change in any of them is
        /// picked up on the next event. For example, with the feature enabled and the subscription
        /// live but the startup setting false, an engine reconnect only logs and returns, leaving
        /// protection off.
        /// </summary>
        private async Task StartWebcamProtectionIfNeeded(ProtectionStatusChangeReason statusChangeReason)
        {
            var shouldTurnOnStartUp = await _privacySettingsRepository.ShouldEnableWebcamProtectionOnStartup();
            var isSubscriptionExpired = await _subscriptionExpirationInfoProvider.IsExpired();
            var isFeatureEnabled = await _privacySettingsRepository.IsWebcamProtectionFeatureEnabled();
            if (!shouldTurnOnStartUp || isSubscriptionExpired || !isFeatureEnabled)
            {
                _logger.Info($"Will not start webcam protection. Should start on startup: {shouldTurnOnStartUp}, sub expired: {isSubscriptionExpired}, feature enabled: {isFeatureEnabled}.");

                return;
            }

            _logger.Info("Webcam protection will be turned on by startup manager.");

            // No check is made for protection already running, so ServiceStarted followed by
            // AntivirusEngineConnected calls Start twice.
            await _webcamAccessProtector.Start(statusChangeReason);
        }
    }
}
