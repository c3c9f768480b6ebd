/*
 * When an external device is connected and no scan is running, shows a notification that names the
 * device and offers three actions: scan the device's path, a button that does nothing itself, or
 * turn off external-device notifications. The scan and turn-off calls run in async void methods,
 * so the notification's action returns before the service call finishes.
 */
using Calvelix.Utilities;
namespace TelleRen.ExternalDevices.Notifiers
{
    using System.Threading;
    using System.Threading.Tasks;
    using Caliburn.Micro;
    using Calvelix.Application.Resources;
    using Calvelix.Infrastructure.Antivirus.Clients;
    using Calvelix.AntivirusService.Contracts.ExternalDevices.Events;
    using Calvelix.Notifications.AntivirusNotifications;

    public class ExternalDevicesNotifier : IHandle<ExternalDeviceConnected>
    {
        private readonly IAntivirusNotificationManager _notificationManager;
        private readonly IExternalDeviceClient _externalDeviceClient;
        private readonly IScanClient _scanClient;

        public ExternalDevicesNotifier( IScanClient scanClient, IAntivirusNotificationManager notificationManager,
            IExternalDeviceClient externalDeviceClient )
        {
            _scanClient = scanClient;
            _notificationManager = notificationManager;
            _externalDeviceClient = externalDeviceClient;
        }

        public async Task HandleAsync( ExternalDeviceConnected message, CancellationToken cancellationToken )
        {
            // No notification is shown while a scan is in progress.
            if ( await IsScanning() ) return;

            await NotifyExternalDeviceConnected( message.FriendlyName, message.Path );
        }

        private async Task NotifyExternalDeviceConnected( string deviceName, string devicePath )
        {
            // The device name fills the title's format placeholder. The path is captured by the
            // primary action's closure and used for the later scan.
            await _notificationManager.Show( new NotificationModel
            {
                Type = AntivirusIconType.None,
                MainText = string.Format( Texts.Antivirus_ExternalDevice_Connected_Title, deviceName ),
                Description = null,
                PrimaryAction = (Texts.Antivirus_ExternalDevice_Notification_PrimaryActionText, () =>
                {
                    ScanExternalDevice( devicePath );
                } ),
                SecondaryAction = (Texts.Antivirus_ExternalDevice_Notification_SecondaryActionText, () =>
                {
                } ),
                TertiaryAction = (Texts.Antivirus_ExternalDevice_Notification_TertiaryActionText, TurnOffExternalDeviceScanning)
            } );
        }

        private async Task<bool> IsScanning()
        {
            // A null scanning state counts as not scanning, so the notification is still shown.
            return (await _scanClient.IsScanning()).GetValueOrDefault(false);
        }

        private async void TurnOffExternalDeviceScanning()
        {
            await _externalDeviceClient.TurnOffExternalDeviceNotification();
        }

        /// <summary>
        /// async void: exceptions from StartExternalDeviceScan are not returned to the notification
        /// action that calls it.
        /// </summary>
        private async void ScanExternalDevice( string path )
        {
            await _scanClient.StartExternalDeviceScan( path );
        }
    }
}
