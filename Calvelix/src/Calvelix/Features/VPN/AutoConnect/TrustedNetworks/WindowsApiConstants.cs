/*
 * Holds the full WinRT type name of the Geolocator class as a string.
 */
namespace Calvelix.Features.VPN.AutoConnect.TrustedNetworks;

public static class WindowsApiConstants
{
    public const string Geolocator = "Windows.Devices.Geolocation.Geolocator";
}
