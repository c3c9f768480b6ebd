/*
 * Shows an error dialog after auto-connect fails by combining a failure flag with VPN state
 * messages from the event aggregator. The AutoConnectFail event on AutoConnectManager raises the
 * flag, and the next VpnStateChanged message consumes it. A Disconnected state shows the dialog,
 * Disconnecting leaves the flag alone, and every state except Disconnecting then clears it. The
 * dialog lets the user pick a new auto-connect location in settings or continue with the fastest
 * server, and each choice is sent to analytics.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Routing.Services;
using Calvelix.Locations.Enums;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings.Locations;
using Calvelix.Dialogs;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using Calvelix.Locations.ViewModels;
using Texts = Calvelix.Application.Resources.Texts;
using DialogTemplate = Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Application.EventSubscriptions
{
    public class AutoConnectEvents : IHandle<VpnStateChanged>
    {
        private readonly LocationsBaseViewModel.Factory _locationsBaseFactory;
        private readonly AutoConnectManager _autoConnect;

        private readonly ILegacyDialogManager _dialogManager;
        private readonly IEventAggregator _eventAggregator;

        private readonly IAnalyticsController _analyticsController;
        private readonly IAppNavigator _appNavigator;
        /// <summary>
        /// The AutoConnectFail handler sets this flag and HandleAsync reads it. It survives across
        /// messages until a state other than Disconnecting arrives.
        /// </summary>
        private bool _hasAutoConnectFailed;

        public AutoConnectEvents(
            AutoConnectManager autoConnect,
            ILegacyDialogManager dialogManager,
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IAppNavigator appNavigator,
            LocationsBaseViewModel.Factory locationsBaseFactory)
        {
            _autoConnect = autoConnect;
            _dialogManager = dialogManager;
            _eventAggregator = eventAggregator;
            _analyticsController = analyticsController;
            _appNavigator = appNavigator;
            _locationsBaseFactory = locationsBaseFactory;
        }

        /// <summary>
        /// Trace: after a failure, Disconnecting keeps the flag, then Disconnected shows the dialog
        /// and clears it. If Connected arrives first instead, the flag is cleared and no dialog
        /// appears.
        /// </summary>
        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            switch (message.State)
            {
                // Returns before the reset, so a failure reported while disconnecting is still
                // seen by the Disconnected message that follows.
                case VpnState.Disconnecting:
                    return;
                case VpnState.Disconnected:
                    {
                        if (_hasAutoConnectFailed)
                        {
                            await ShowAutoconnectErrorDialog();
                        }

                        break;
                    }
            }

            // Runs only after the awaited dialog call returns, so the flag stays set while the
            // dialog is shown.
            _hasAutoConnectFailed = false;
        }

        public void SubscribeToEvents()
        {
            // Only records the failure. The dialog waits for the next Disconnected state message.
            _autoConnect.AutoConnectFail += (_, _) => _hasAutoConnectFailed = true;
        }

        private async Task ShowAutoconnectErrorDialog()
        {
            await _dialogManager.Show(
                dialogType: DialogTemplate.DialogIconType.Info,
                header: Texts.AutoConnect_ModalError_Header3_Text,
                message: Texts.AutoConnect_ModalError_Details3_Text,
                primaryActionText: Texts.ErrorModal_ChooseNewLocation_ButtonText,
                secondaryActionText: Texts.AutoConnect_ErrorModal_ContinueFastest_ButtonText,
                primaryAction: async () =>
                {
                    // Builds a fresh locations view model for auto-connect selection and opens it
                    // on the settings router, then records the choice.
                    await _appNavigator.OpenScreen(RouterType.Settings, _locationsBaseFactory.Invoke(LocationPurpose.AutoConnectSelection));
                    SendAnalyticsEvent("ChooseNewLocation");
                }, secondaryAction: () => SendAnalyticsEvent("ContinueWithFastest"),
                closeButtonAction: () => SendAnalyticsEvent("CloseDialog"),
                analyticsName: "AutoConnectLocationUnavailable");
        }

        /// <summary>
        /// The analytics task is discarded and never awaited.
        /// </summary>
        private void SendAnalyticsEvent(string name) =>
            _analyticsController.TriggerDialogEvent("AutoConnectLocationUnavailable", name).Forget();
    }
}
