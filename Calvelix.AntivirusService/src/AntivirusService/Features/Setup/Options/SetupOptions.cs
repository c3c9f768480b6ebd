/*
 * Immutable options record for the setup section; InstallerPath must be set when it is
 * constructed.
 */
namespace Calvelix.AntivirusService.Features.Setup.Options;

public record SetupOptions
{
    public const string ConfigurationSection = "setup";

    public required string InstallerPath { get; init; }
}
