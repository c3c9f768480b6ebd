namespace Calvelix.AntivirusService.Features.Scanning.Options;

/// <summary>
/// Bound from the "ExternalDeviceScan" configuration section.
/// </summary>
public record ExternalDeviceScanOptions
{
    /// <summary>
    /// A device is offered for scanning at most once per this interval.
    /// </summary>
    public required TimeSpan NotificationInterval { get; init; }
}
