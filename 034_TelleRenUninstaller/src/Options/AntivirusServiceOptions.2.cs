using System;

namespace TelleRen.Uninstaller.Options;

/// <summary>
/// Every property is required, so each initializer must set all four.
/// </summary>
public record AntivirusServiceOptions
{
    public required string ServiceDirectory { get; init; }
    public required string EndpointProtectionCmdInterfaceExePath { get; init; }
    public required string EndpointProtectionSetupExeName { get; init; }
    public required TimeSpan SetupFinishTimeout { get; init; }
}
