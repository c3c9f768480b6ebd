using Calvelix.Common.PowerProfile.Models;

namespace Calvelix.Common.PowerProfile.Events;

/// <summary>
/// The computer is going to sleep or has woken up.
/// </summary>
public record PowerStateChanged
{
    public required PowerState State { get; init; }
}
