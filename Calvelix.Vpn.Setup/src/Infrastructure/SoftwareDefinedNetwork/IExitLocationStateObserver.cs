/*
 * Declares a holder of exit location state: the multi-hop state, the current location, and reads
 * of the current code and country as nullable strings. Updates arrive through two Handle
 * overloads, and changes are announced through the StateChanged event. JsonIgnore keeps
 * CurrentConnectedLocation out of Newtonsoft.Json serialization.
 */
using Newtonsoft.Json;
using Calvelix.Domain.Functional;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork;

public interface IExitLocationStateObserver
{
    MultiHopState MultiHopState { get; }
    [JsonIgnore]
    object? CurrentConnectedLocation { get; }

    string? GetCurrentLocationCode();
    string? GetCurrentLocationCountry();

    void Handle(Location location, MultiHopState newMultiHopState);

    void Handle(
        bool isEnabled,
        Option<Location> location);

    event EventHandler<ExitLocationStateChangedEventArgs>? StateChanged;
}
