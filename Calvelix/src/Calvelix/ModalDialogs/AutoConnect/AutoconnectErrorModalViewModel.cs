/*
 * View model for the modal shown when autoconnect fails, with two actions, each of which closes
 * the modal first. TryAgain reads the stored autoconnect location from settings and passes it to
 * the VPN connection manager. ShowAutoConnectSelection publishes a ShowLocationsMessage through
 * the event aggregator instead.
 */
using System.Threading.Tasks;
using Calvelix.Domain;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Locations.Messages;
using Calvelix.Domain.Analytics;

namespace Calvelix.ModalDialogs.AutoConnect
{
    public class AutoconnectErrorModalViewModel : ModalAppScreen
    {
        private readonly IVpnConnectionManager mVpnConnectionManager;
        private readonly SettingsStorageManager mSettingsStorageManager;

        public AutoconnectErrorModalViewModel(Caliburn.Micro.IEventAggregator eventAggregator, IAnalyticsController analyticsController, IModalDialogManager modalDialogManager
            , IVpnConnectionManager vpnConnectionManager, SettingsStorageManager settingsStorageManager) : base(eventAggregator, analyticsController, modalDialogManager)
        {
            mVpnConnectionManager = vpnConnectionManager;
            mSettingsStorageManager = settingsStorageManager;
        }

        public async Task Show()
        {
            await ShowModal();
        }

        public async Task TryAgain()
        {
            // Closing happens before the settings read and connect call are awaited, so the modal
            // is not left open during a connect attempt.
            TryClose();
            var manager = mVpnConnectionManager;
            var location = await mSettingsStorageManager.GetAutoConnectLocation();
            // The location comes fresh from settings on each retry, so a changed autoconnect
            // choice is picked up here.
            await manager.Connect(location, "Autoconnect", false);
        }

        public void ShowAutoConnectSelection()
        {
            TryClose();
            EventAggregator.BeginPublish(new ShowLocationsMessage(true));
        }
    }
}
