/*
 * Windows location services access for trusted-network auto-connect: requesting access, opening
 * the Windows settings page, or checking whether the services are supported.
 */
using FluentResults;
using System.Threading.Tasks;
using Calvelix.WinRT.Abstractions.WindowsSettings.Enums;

namespace Calvelix.Features.VPN.AutoConnect.TrustedNetworks;

public interface ILocationSettingsService
{
    Task<LocationServicesSettingsStatus> RequestLocationServicesAccess();
    void OpenWindowsLocationServiceSettings();
    bool AreLocationServicesSupported();
}
