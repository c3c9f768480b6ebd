namespace Calvelix.AntivirusService.Contracts.ExternalDevices.Events;

public record IncludeExternalDevicesToScanStatusChanged
{
    /// <summary>
    /// Named IsOn here but ShouldInclude in the matching status model.
    /// </summary>
    public required bool IsOn { get; init; }
}
