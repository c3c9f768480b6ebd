/*
 * Declares the contract for requesting location access as an awaited status and for subscribing to
 * later changes in that status.
 */
using System;
using System.Threading.Tasks;
using Calvelix.WinRT.Abstractions.WindowsSettings.Enums;

namespace Calvelix.WinRT.Abstractions.WindowsSettings.LocationService
{
    public interface IGeolocatorWrapper
    {
        Task<LocationServicesSettingsStatus> RequestLocationServicesAccess();
        event EventHandler<LocationServicesStatusChanged>? LocationServicesStatusChanged;
    }
}
