/*
 * Tracks the current exit location. Two Handle overloads take either a location with a new
 * multi-hop state or an enabled flag with an optional location, and StateChanged reports changes.
 */
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Utilities.Functional;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork;

public interface IExitLocationStateObserver
{
    event EventHandler<ExitLocationStateChangedEventArgs> StateChanged;
    MultiHopState MultiHopState { get; }
    object? CurrentConnectedLocation { get; }
    string GetCurrentLocationCode();
    string GetCurrentLocationCountry();

    void Handle(Location location, MultiHopState newMultiHopState);
    void Handle(bool isEnabled, Option<Location> location);
}
