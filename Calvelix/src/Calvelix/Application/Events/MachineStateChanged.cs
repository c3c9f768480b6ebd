/*
 * Message carrying the new machine state, which must be set.
 */
namespace Calvelix.Application.Events;

public record MachineStateChanged
{
    public required MachineState State { get; init; }
}
