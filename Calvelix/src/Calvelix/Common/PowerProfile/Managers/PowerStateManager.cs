/*
 * Records whether the computer is asleep each time a power state change is published, by handling
 * PowerStateChanged and passing a single flag to the computer state.
 */
using System.Threading;
using Caliburn.Micro;
using Calvelix.Common.PowerProfile.Events;
using Calvelix.Common.PowerProfile.Models;
using Calvelix.Domain.Computer;

namespace Calvelix.Common.PowerProfile.Managers
{
    public class PowerStateManager : IHandle<PowerStateChanged>
    {
        private readonly IComputerState _computerState;

        public PowerStateManager(IComputerState computerState)
        {
            _computerState = computerState;
        }

        public Task HandleAsync(PowerStateChanged message, CancellationToken cancellationToken)
        {
            // Only Suspend counts as sleeping, and both resume states clear the flag.
            var sleeping = message.State == PowerState.Suspend;
            _computerState.SetComputerSleepingState(sleeping);

            return Task.CompletedTask;
        }
    }
}
