/*
 * Carries an exit location's multi-hop state change to subscribers, with both the new and the
 * previous state, so handlers can compare the two without keeping their own history.
 */
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.VPN;

public class ExitLocationStateChangedEventArgs : EventArgs
{
    public ExitLocationStateChangedEventArgs(object location, string exitConnectionName,
        MultiHopState multiHopState, MultiHopState previousMultiHopState)
    {
        Location = location;
        ExitConnectionName = exitConnectionName;
        MultiHopState = multiHopState;
        PreviousMultiHopState = previousMultiHopState;
    }

    /// <summary>
    /// Typed as object, so handlers must cast it to whatever location type they expect.
    /// </summary>
    public object Location { get; }
    public string ExitConnectionName { get; }
    public MultiHopState MultiHopState { get; }
    public MultiHopState PreviousMultiHopState { get; }
}
