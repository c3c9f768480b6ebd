/*
 * The two states a machine state change can report: inactive or active.
 */
namespace Calvelix.Application.Events;

public enum MachineState
{
    Inactive,
    Active,
}
