/*
 * Answers every location access request with NotAvailable.
 */
using System;
using System.Threading.Tasks;
using Calvelix.WinRT.Abstractions.WindowsSettings.Enums;

namespace Calvelix.WinRT.Abstractions.WindowsSettings.LocationService
{
    public class FakeGeolocatorWrapper : IGeolocatorWrapper
    {
        public Task<LocationServicesSettingsStatus> RequestLocationServicesAccess()
        {
            // Task.FromResult returns an already completed task, so an awaiting caller continues
            // at once without waiting.
            return Task.FromResult(LocationServicesSettingsStatus.NotAvailable);
        }

        public event EventHandler<LocationServicesStatusChanged>? LocationServicesStatusChanged;
    }
}
