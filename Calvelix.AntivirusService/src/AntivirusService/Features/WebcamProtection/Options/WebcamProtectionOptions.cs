/*
 * Required-init settings record for webcam protection, holding three timeouts and a support flag.
 */
using System;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Options;

public record WebcamProtectionOptions
{
    /// <summary>
    /// nameof yields "WebcamProtectionOptions", so renaming the record also renames the section it
    /// maps to.
    /// </summary>
    public const string ConfigurationSection = nameof(WebcamProtectionOptions);

    public required TimeSpan AccessRequestTimeout { get; init; }

    public required TimeSpan DriverStartUpTimeout { get; init; }

    public required TimeSpan ProcessBlockingTimeout { get; init; }

    public required bool IsWebcamProtectionSupported { get; init; }
}
