/*
 * Immutable event recording a change in the exit location's multi-hop state, with the new state,
 * the state before it and the affected location.
 */
namespace Calvelix.Domain.VPN.Events
{
    public class ExitLocationStateChanged
    {
        private readonly MultiHopState state;
        private readonly MultiHopState previousState;
        /// <summary>
        /// The location is typed only as object, so readers must cast it themselves.
        /// </summary>
        private readonly object location;

        public ExitLocationStateChanged(MultiHopState state, MultiHopState previousState, object location)
        {
            this.state = state;
            this.previousState = previousState;
            this.location = location;
        }

        public MultiHopState State => state;

        public MultiHopState PreviousState => previousState;

        public object Location => location;
    }
}
