using Calvelix.Messaging;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Events;

public record IncludeExternalDevicesToScanStatusChanged : IEvent
{
    /// <summary>
    /// True when external drives are to be included in scans.
    /// </summary>
    public required bool IsOn { get; init; }
}
