/*
 * Holds the path to the setup executable that VpnSetupExecutor launches.
 */
namespace Calvelix.Service.Common.Setup.Options;

public record VpnSetupOptions
{
    public required string VpnSetupExePath { get; init; }
}
