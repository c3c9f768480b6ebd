/*
 * Exposes whether the computer is sleeping and changes that state through a method instead of a
 * property setter.
 */
namespace Calvelix.Domain.Computer;

public interface IComputerState
{
    bool IsSleeping { get;}
    void SetComputerSleepingState(bool isSleeping);
}
