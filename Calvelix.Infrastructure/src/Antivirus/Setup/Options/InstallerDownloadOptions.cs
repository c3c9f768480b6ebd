/*
 * Retry settings for installer downloads: how many retries and the wait between them.
 */
using System;

namespace Calvelix.Infrastructure.Antivirus.Setup.Options;

public class InstallerDownloadOptions
{
    public const string ConfigurationSection = "InstallerDownloadOptions";

    public required int RetryCount { get; init; }
    public required TimeSpan DelayBetweenRetries { get; init; }
}
