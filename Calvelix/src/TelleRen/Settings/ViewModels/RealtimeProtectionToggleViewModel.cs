/*
 * Backs the real-time protection toggle. IsRealtimeProtectionOn has three states: true or false
 * mirror the service status, and null marks a start or stop request that is still pending.
 * Requests from the user or the tray go through ToggleRealTimeProtection, which routes turning off
 * to the pause dialog and blocks turning on when other antivirus products are found. Otherwise it
 * asks the client to start scanning, and status messages then set the final value.
 */
using Caliburn.Micro;
using TelleRen.Analytics;
using TelleRen.RealtimeProtection.ViewModels;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.Application;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.ToastNotifications;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Providers;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TelleRen.Settings.Messages;
using Calvelix.Utilities;

namespace TelleRen.Settings.ViewModels
{
    public class RealtimeProtectionToggleViewModel :
        AppScreen,
        IHandle<RealtimeProtectionChanged>,
        IHandle<ToggleRealtimeProtectionMessage>,
        IHandle<RealtimeProtectionStartFailed>
    {
        private readonly IAntivirusProductsProvider _antivirusProducts;
        private readonly IRealtimeProtectionClient _realtimeProtectionClient;
        private readonly IAntivirusDialogManager _dialogManager;
        private readonly IAntivirusAnalytics _antivirusAnalytics;
        private readonly IFeatureToastNotificationService _featureToastNotificationService;

        private bool? _isRealtimeProtectionOn;
        private bool _isRealtimePaused;

        public RealtimeProtectionToggleViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IRealtimeProtectionClient realtimeProtectionClient,
            IAntivirusDialogManager dialogManager,
            IAntivirusAnalytics antivirusAnalytics,
            IAntivirusProductsProvider antivirusProducts,
            IFeatureToastNotificationService featureToastNotificationService) : base(eventAggregator, analyticsController)
        {
            _realtimeProtectionClient = realtimeProtectionClient;
            _dialogManager = dialogManager;
            _antivirusAnalytics = antivirusAnalytics;
            _antivirusProducts = antivirusProducts;
            _featureToastNotificationService = featureToastNotificationService;
        }

        public bool? IsRealtimeProtectionOn
        {
            get => _isRealtimeProtectionOn;
            private set => Set(ref _isRealtimeProtectionOn, value);
        }

        public bool IsRealtimePaused
        {
            get => _isRealtimePaused;
            private set => Set(ref _isRealtimePaused, value);
        }

        internal override async Task ActivateAsync()
        {
            (await _realtimeProtectionClient.GetRealtimeProtectionStatus()).OnSuccess(UpdateRealtimeProtectionStatus);
        }

        public async Task ToggleRealTimeProtection(bool isEnabled, bool isCalledFromTray = false)
        {
            // A request matching the shown state is ignored. A pending null never matches, so a
            // request made while one is pending still goes through.
            if (IsRealtimeProtectionOn == isEnabled)
            {
                return;
            }

            if (!isEnabled)
            {
                // Turning off is not done here: the toggle, already flipped in the view, is put
                // back on and the pause dialog takes over.
                ResetToggleTo(value: true);
                await _dialogManager.ShowRealtimePause(isCalledFromTray);
                return;
            }

            var antivirusProducts = _antivirusProducts.GetAntivirusProducts();
            if (antivirusProducts.Any())
            {
                // Any detected antivirus product blocks enabling: the toggle goes back to off and
                // the warning dialog receives the products.
                ResetToggleTo(value: false);
                await _dialogManager.ShowRealtimeOtherAvDetectedWarning(antivirusProducts);
                return;
            }

            // Analytics receives whether protection was paused before this enable and whether the
            // request came from the tray.
            _antivirusAnalytics.TriggerOnEvent(IsRealtimePaused, isCalledFromTray);
            await SetRealtimeProtection(true);
        }

        private void ResetToggleTo(bool value)
        {
            // Setting null first guarantees change notifications, because Set raises
            // PropertyChanged only for a new value. For example, with the property already true
            // and the checkbox unchecked by the user, assigning true alone would notify nothing
            // and the checkbox would stay unchecked.
            IsRealtimeProtectionOn = null;
            IsRealtimeProtectionOn = value;
        }

        public async Task HandleAsync(RealtimeProtectionChanged message, CancellationToken cancellationToken)
        {
            // IsRealtimePaused is read before UpdateRealtimeProtectionStatus overwrites it.
            // Leaving Paused for any other status is therefore reported as an unpause not
            // triggered by the user.
            if (IsRealtimePaused && message.Status is not RealtimeProtectionStatus.Paused)
            {
                _antivirusAnalytics.TriggerRealtimeUnpauseEvent(isTriggeredByUser: false);
            }

            if (message.Status is RealtimeProtectionStatus.Off)
            {
                await _featureToastNotificationService.ShowAntivirusFeatureFeedbackIfNeeded<RealtimeProtectionFeedbackViewModel>("RealtimeProtection");
            }

            UpdateRealtimeProtectionStatus(message.Status);
        }

        public async Task HandleAsync(ToggleRealtimeProtectionMessage message, CancellationToken cancellationToken)
        {
            // A pending null counts as off, so this message then asks to enable.
            await ToggleRealTimeProtection(!IsRealtimeProtectionOn.GetValueOrDefault(), message.IsCalledFromTray);
        }

        public Task HandleAsync(RealtimeProtectionStartFailed message, CancellationToken cancellationToken)
        {
            // A failed start replaces the pending null left by SetRealtimeProtection.
            IsRealtimeProtectionOn = false;

            return Task.CompletedTask;
        }

        private async Task SetRealtimeProtection(bool isEnabled)
        {
            if (IsRealtimeProtectionOn == isEnabled)
            {
                return;
            }

            IsRealtimeProtectionOn = null;

            if (isEnabled)
            {
                await _realtimeProtectionClient.StartScanning();
                return;
            }

            await _realtimeProtectionClient.StopScanning();
        }

        private void UpdateRealtimeProtectionStatus(RealtimeProtectionStatus status)
        {
            // Only On maps to true; Off, Paused and any other status show as off, and Paused also
            // sets IsRealtimePaused.
            IsRealtimeProtectionOn = status is RealtimeProtectionStatus.On;
            IsRealtimePaused = status is RealtimeProtectionStatus.Paused;
        }
    }
}
