/*
 * Event data describing a change to an exit location: the location, its exit connection name, and
 * the multi-hop state after and before the change. All four values are set once in the constructor
 * and exposed read-only.
 */
using System;

namespace Calvelix.Domain.VPN
{
    public class ExitLocationStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Typed as object, so handlers must cast it to whatever type the raiser supplied.
        /// </summary>
        private readonly object location;
        private readonly string exitConnectionName;
        private readonly MultiHopState multiHopState;
        private readonly MultiHopState previousMultiHopState;

        public ExitLocationStateChangedEventArgs(object location, string exitConnectionName, MultiHopState multiHopState, MultiHopState previousMultiHopState)
        {
            this.location = location;
            this.exitConnectionName = exitConnectionName;
            this.multiHopState = multiHopState;
            this.previousMultiHopState = previousMultiHopState;
        }

        public object Location => location;

        public string ExitConnectionName => exitConnectionName;

        public MultiHopState MultiHopState => multiHopState;

        public MultiHopState PreviousMultiHopState => previousMultiHopState;
    }
}
