/*
 * Event that reports a new PauseStates value, fixed at construction and read-only afterwards.
 */
using Calvelix.Messaging;

namespace Calvelix.ServiceContracts.PauseVpn
{
    public class StateChanged : IEvent
    {
        public StateChanged(PauseStates state)
        {
            State = state;
        }

        public PauseStates State { get;  }
    }
}
