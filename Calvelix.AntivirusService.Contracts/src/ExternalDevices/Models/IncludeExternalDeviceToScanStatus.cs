namespace Calvelix.AntivirusService.Contracts.ExternalDevices.Models;

public record IncludeExternalDeviceToScanStatus
{
    /// <summary>
    /// Required; there is no default for whether external devices are scanned.
    /// </summary>
    public required bool ShouldInclude { get; init; }
}
