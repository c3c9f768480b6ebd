/*
 * Backs a toggle for external-device notifications. On activation it loads the current setting
 * from the client, and after that it follows ExternalDeviceNotificationStatusChanged messages.
 * ToggleExternalDeviceScan only sends the on or off request. The property is not set there and
 * changes only through activation or a status message.
 */
using Calvelix.Utilities;
namespace TelleRen.ExternalDevices.ViewModels
{
    using Calvelix.Infrastructure.Antivirus.Clients;
    using Calvelix.AntivirusService.Contracts.ExternalDevices.Events;
    using Calvelix.Domain.Analytics;
    using Calvelix.Application;
    using Caliburn.Micro;
    using System.Threading;
    using System.Threading.Tasks;

    public class ExternalMediaScanToggleViewModel :
        AppScreen,
        IHandle<ExternalDeviceNotificationStatusChanged>
    {
        private readonly IExternalDeviceClient _externalDeviceClient;
        private bool _isExternalDeviceScanningOn;

        public ExternalMediaScanToggleViewModel( IEventAggregator eventAggregator, IAnalyticsController analyticsController,
            IExternalDeviceClient externalDeviceClient )
            : base( eventAggregator, analyticsController )
        {
            _externalDeviceClient = externalDeviceClient;
        }

        public bool IsExternalDeviceScanningOn
        {
            get => _isExternalDeviceScanningOn;
            set => Set( ref _isExternalDeviceScanningOn, value );
        }

        public async Task ToggleExternalDeviceScan( bool shouldEnable )
        {
            if ( shouldEnable )
            {
                await _externalDeviceClient.TurnOnExternalDeviceNotification();
            }
            else
            {
                await _externalDeviceClient.TurnOffExternalDeviceNotification();
            }
        }

        public Task HandleAsync( ExternalDeviceNotificationStatusChanged message, CancellationToken cancellationToken )
        {
            // Assigns the property and wraps the assigned value in an already completed task;
            // nothing is awaited.
            return Task.FromResult( IsExternalDeviceScanningOn = message.IsOn );
        }

        internal override async Task ActivateAsync()
        {
            await SetExternalDevicesToggleStatus();
        }

        /// <summary>
        /// Only the IsNotificationsOn value handed to the OnSuccess callback is applied. Until one
        /// arrives, the toggle shows the field's default of false.
        /// </summary>
        private async Task SetExternalDevicesToggleStatus()
        {
            ( await _externalDeviceClient.GetExternalDevicesNotificationStatus() )
                .OnSuccess( s => { IsExternalDeviceScanningOn = s.IsNotificationsOn; } );
        }
    }
}
