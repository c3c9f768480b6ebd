/*
 * Immutable settings record with a section-name constant, a local network scan switch, and two
 * required time intervals.
 */
using System;

namespace TelleRen.Core.Contracts.NetProtection.Options;

public record NetProtectionOptions
{
    /// <summary>
    /// Name of the configuration section that holds these settings.
    /// </summary>
    public const string ConfigurationSection = "netProtection";

    public required bool IsLocalNetworkScanEnabled { get; init; }

    public required TimeSpan ResumeReminderInterval { get; init; }
    public required TimeSpan StatisticsObserveInterval { get; init; }
}
