/*
 * Holds the service's name, start timeout, directory, three restart delays and the crash-timer
 * reset period in days. StartTimeout and ServiceDirectory stay settable after creation, while the
 * other properties are init-only.
 */
using System;

namespace Calvelix.Service.Constants;

public record ServiceOptions
{
    public const string ConfigurationSection = "Service";

    public required string ServiceName { get; init; } = null!;

    public TimeSpan StartTimeout { get; set; }

    public string ServiceDirectory { get; set; } = null!;
    public required TimeSpan ServiceFirstRestartDelay { get; init; }

    public required TimeSpan ServiceSecondRestartDelay { get; init; }

    public required TimeSpan ServiceThirdRestartDelay { get; init; }

    public required int ServiceResetCrashTimerInDays { get; init; }
}
