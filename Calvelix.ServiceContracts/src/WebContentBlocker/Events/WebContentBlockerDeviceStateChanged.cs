using Calvelix.ServiceContracts.WebContentBlocker.Models;

namespace Calvelix.ServiceContracts.WebContentBlocker.Events;

public record WebContentBlockerDeviceStateChanged
{
    public required WebContentBlockerDeviceState State { get; init; }
}
