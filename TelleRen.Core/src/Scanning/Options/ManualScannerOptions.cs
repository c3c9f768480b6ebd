/*
 * Settings for the manual scanner, grouped under the section name in ConfigurationSection; every
 * property is required, so each must be set when the record is created.
 */
using System;

namespace TelleRen.Core.Scanning.Options;

public record ManualScannerOptions
{
    public const string ConfigurationSection = "ManualScanner";

    public required TimeSpan ScanStatisticsChangedNotificationInterval { get; init; }

    public required double MaxAllowedProgressPercentage { get; init; }

    public required long FullScanFileCountBasedOnStatistics { get; init; }
}
