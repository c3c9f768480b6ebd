/*
 * Folds several web content blocker events into two flags, HasError and IsEnabled, and publishes
 * WebContentBlockerStateChanged whenever either flag actually changes value. Settings applied,
 * reconfigured and device Active clear the error. Remote settings apply failure, reconfiguration
 * error, start error and device Error set it. WebContentBlockerEnabledChanged sets IsEnabled. Each
 * published message carries both current flags, and GatewayNetworkAdapterObserver uses its
 * IsEnabled value to start or stop watching network changes.
 */
using Calvelix.Messaging;
using Calvelix.Service.Features.WebContentBlocker.Events;
using Calvelix.ServiceContracts.WebContentBlocker.Models;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Service.Features.WebContentBlocker.Observers
{
    public class WebContentBlockerStateObserver : 
        IHandle<WebContentBlockerSettingsApplied>,
        IHandle<WebContentBlockerRemoteSettingsApplyFailed>,
        IHandle<WebContentBlockerReconfigured>,
        IHandle<WebContentBlockerReconfigurationErrorOccured>,
        IHandle<WebContentBlockerStartErrorOccured>,
        IHandle<WebContentBlockerDeviceStateChanged>,
        IHandle<WebContentBlockerEnabledChanged>,
        IWebContentBlockerStateObserver
    {
        private readonly IEventAggregator _eventAggregator;

        public WebContentBlockerStateObserver(IEventAggregator eventAggregator) 
        {
            _eventAggregator = eventAggregator;
            _eventAggregator.Subscribe(this, true);
        }

        public async Task HandleAsync(WebContentBlockerDeviceStateChanged message, CancellationToken cancellationToken)
        {
            // Device states other than Active and Error fall through the switch and leave HasError
            // unchanged.
            switch (message.State)
            {
                case WebContentBlockerDeviceState.Active:
                    await SetHasError(false);
                    break;
                case WebContentBlockerDeviceState.Error:
                    await SetHasError(true);
                    break;
            }
        }

        public async Task HandleAsync(WebContentBlockerReconfigurationErrorOccured message, CancellationToken cancellationToken)
        {
            await SetHasError(true);
        }

        public async Task HandleAsync(WebContentBlockerReconfigured message, CancellationToken cancellationToken)
        {
            await SetHasError(false);
        }

        public async Task HandleAsync(WebContentBlockerRemoteSettingsApplyFailed message, CancellationToken cancellationToken)
        {
			await SetHasError(true);
		}

		public async Task HandleAsync(WebContentBlockerSettingsApplied message, CancellationToken cancellationToken)
        {
            await SetHasError(false);
        }

        public async Task HandleAsync(WebContentBlockerStartErrorOccured message, CancellationToken cancellationToken)
        {
            await SetHasError(true);
        }

        public async Task HandleAsync(WebContentBlockerEnabledChanged message, CancellationToken cancellationToken)
        {
            await SetEnabled(message.IsEnabled);
        }

        /// <summary>
        /// Both flags start false, so a first error or enable event publishes a state change while
        /// a first success or disable event does not.
        /// </summary>
        public bool HasError { get; private set; }
        public bool IsEnabled { get; private set; }

        private async Task SetEnabled(bool isEnabled)
        {
            // Equal values return early, so repeated identical events do not produce duplicate
            // WebContentBlockerStateChanged messages.
            if (IsEnabled.Equals(isEnabled))
            {
                return;
            }

            IsEnabled = isEnabled;
            await NotifyStateChanged();
        }

        private async Task SetHasError(bool hasError)
        {
            // Same early-return rule as SetEnabled; for example, two start errors in a row publish
            // only once.
            if(HasError.Equals(hasError))
            {
                return;
            }

            HasError = hasError;
            await NotifyStateChanged();
        }

        private async Task NotifyStateChanged()
        {
            // The handlers' cancellation tokens are not forwarded, so cancelling an incoming event
            // does not cancel this publish.
            await _eventAggregator.PublishAsync(new WebContentBlockerStateChanged() 
            {
                IsEnabled = IsEnabled,
                HasError = HasError,
            });
        }
    }
}
