/*
 * Options that name their configuration section and hold a required list pairing retry counts with
 * wait intervals; all properties are required and set only at initialization.
 */
using System;
using System.Collections.Generic;

namespace Calvelix.Anonymous.Authentication.Options;

public record BruteForceProtectionOptions
{
    public const string ConfigurationSection = "bruteForceProtectionOptions";

    public required List<RetryTimeInterval> RetryTimeIntervals { get; init; }
}

public record RetryTimeInterval
{
    public required int RetryCount { get; init; }

    public required TimeSpan RetryInterval { get; init; }
}
