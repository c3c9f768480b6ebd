/*
 * Groups service settings: name, process and directory paths, database path, a startup flag,
 * restart delays and a reset period in days. Every property is required and init-only, so
 * initializers must set all of them and none can change afterward.
 */
namespace Calvelix.AntivirusService.HostingEnvironment.Options;

public record ServiceOptions
{
    /// <summary>
    /// Configuration section name under which these settings are read.
    /// </summary>
    public const string ConfigurationSection = "Service";

    public required string ServiceName { get; init; }

    public required string ServiceProcessPath { get; init; }

    public required string ServiceDirectory { get; init; }

    public required string ServiceResourceDirectory { get; init; }

    public required string ServiceDataDirectory { get; init; }

    public required string WebcamProtectionDriverDirectory { get; init; }

    public required string PathToDb { get; init; }

    public required bool DbExistedOnStartUp { get; init; }

    public required TimeSpan ServiceFirstRestartDelay { get; init; }

    public required TimeSpan ServiceSecondRestartDelay { get; init; }

    public required TimeSpan ServiceThirdRestartDelay { get; init; }

    public required int ServiceResetCrashTimerInDays { get; init; }
}
