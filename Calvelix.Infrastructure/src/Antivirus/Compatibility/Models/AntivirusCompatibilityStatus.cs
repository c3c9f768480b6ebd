/*
 * Lists the compatibility outcomes; Supported comes first, so it is the default value, zero.
 */
namespace Calvelix.Infrastructure.Antivirus.Compatibility.Models;

public enum AntivirusCompatibilityStatus
{
    Supported,
    AcsNotSupported,
    WindowsVersionNotSupported,
    WindowsVersionUpdateRequired,
    DotNetNotInstalled,
    DotNetInstallationFailed
}
