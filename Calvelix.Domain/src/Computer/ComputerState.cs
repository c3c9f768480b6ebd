/*
 * Holds whether the computer is sleeping, changed only through SetComputerSleepingState.
 */
namespace Calvelix.Domain.Computer
{
    public class ComputerState : IComputerState
    {
        public bool IsSleeping { get; private set; }

        public void SetComputerSleepingState(bool isSleeping)
        {
            IsSleeping = isSleeping;
        }
    }
}
