/*
 * Holds required installation, app-data and two application path strings, set once at
 * initialization and immutable afterwards.
 */
namespace Calvelix.AntivirusService.HostingEnvironment.Options;

public record AntivirusCoreOptions
{
    public required string InstallationDirectory { get; init; }
    public required string AppDataDirectory { get; init; }
    public required string UiAppPath { get; init; }
    public required string CacAppPath { get; init; }
}
