/*
 * Immutable options record for the installerDownloadOptions section; its required init members
 * force both retry settings to be set.
 */
using System;

namespace Calvelix.AntivirusService.Features.Setup.Options;

public record InstallerDownloadOptions
{
    public const string ConfigurationSection = "installerDownloadOptions";

    public required int RetryCount { get; init; }

    public required TimeSpan DelayBetweenRetries { get; init; }
}
