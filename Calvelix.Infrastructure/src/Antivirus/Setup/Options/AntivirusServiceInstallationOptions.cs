/*
 * Installer path, used both to check the certificate and as the file that is launched.
 */
using Calvelix.Domain.Settings;

namespace Calvelix.Infrastructure.Antivirus.Setup.Options;

public record AntivirusServiceInstallationOptions
{
    public required string InstallerPath { get; init; }
}
