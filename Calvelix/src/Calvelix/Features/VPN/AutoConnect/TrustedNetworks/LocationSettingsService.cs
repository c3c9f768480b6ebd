/*
 * Wraps Windows location services for auto-connect. It asks the geolocator for access, opens the
 * Windows location privacy settings page, and checks whether the Geolocator API exists on this
 * system. The three methods are independent and share no state beyond the injected wrappers.
 */
using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.Utilities.SystemProcesses;
using Calvelix.WinRT.Abstractions.WindowsSettings.Enums;
using Calvelix.WinRT.Abstractions.WindowsSettings.LocationService;
using Calvelix.WinRT.Abstractions.WindowsSettings.WindowsApiInformation;

namespace Calvelix.Features.VPN.AutoConnect.TrustedNetworks;

public class LocationSettingsService : ILocationSettingsService
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IProcessStarter _processStarter;
    private readonly IApiInformationWrapper _apiInformationWrapper;
    private readonly IGeolocatorWrapper _geolocator;

    public LocationSettingsService(IProcessStarter processStarter, IApiInformationWrapper apiInformationWrapper, IGeolocatorWrapper geolocatorWrapper)
    {
        _processStarter = processStarter;
        _apiInformationWrapper = apiInformationWrapper;
        _geolocator = geolocatorWrapper;
    }

    public async Task<LocationServicesSettingsStatus> RequestLocationServicesAccess()
    {
        try
        {
            var accessStatus = await _geolocator.RequestLocationServicesAccess();
            _logger.Info($"Location services access status: {accessStatus}");
            return accessStatus;
        }
        catch (Exception e)
        {
            // Any exception from the geolocator is logged and turned into Unspecified, so callers
            // get a status instead of an exception.
            _logger.Error(e, "Failed to request location services access");
            return LocationServicesSettingsStatus.Unspecified;
        }
    }

    public void OpenWindowsLocationServiceSettings()
    {
        // The ms-settings URI makes the shell open the location page of Windows Settings.
        _processStarter.TryStart("ms-settings:privacy-location");
    }

    public bool AreLocationServicesSupported()
    {
        // The check goes by the WinRT type name, so it returns false where that type is not
        // present.
        return _apiInformationWrapper.IsApiAvailable("Windows.Devices.Geolocation.Geolocator");
    }
}
