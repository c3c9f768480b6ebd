/*
 * Immutable options record whose single required string, TapCtlExePath, is assignable only during
 * initialization.
 */
namespace Calvelix.Vpn.Setup.Options;

public record VpnServiceInstallationOptions
{
    public required string TapCtlExePath { get; init; }
}
