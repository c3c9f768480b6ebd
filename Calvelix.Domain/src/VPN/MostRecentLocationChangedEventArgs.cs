/*
 * Read-only event payload that wraps a single Location, fixed at construction.
 */
using System.Diagnostics.CodeAnalysis;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.VPN;

public sealed class MostRecentLocationChangedEventArgs : EventArgs
{
    public MostRecentLocationChangedEventArgs(Location location)
    {
        Location = location;
    }

    public Location Location { get; }
}
