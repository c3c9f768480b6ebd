/*
 * Declares the dedicated IP service: a current Status with a change event, token activation and
 * deletion, syncing data from a User, the user's dedicated IP locations, and WireGuard key pairs
 * for each dedicated IP.
 */
using Calvelix.Domain.Authentication;
using Calvelix.Domain.DedicatedIp.Events;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Wireguard;

namespace Calvelix.Domain.DedicatedIp;

public interface IDedicatedIpService
{
    DedicatedIpStatuses Status { get; }
    event EventHandler<DedicatedIpStatusChangedEventArgs> StatusChanged;
    Task ActivateToken(string token);
    Task SyncData(User user);
    Task DeleteToken(int dedicatedIpId);
    /// <summary>
    /// The KeyPair is nullable, so callers have to handle a null result.
    /// </summary>
    Task<KeyPair?> GetDedicatedIpWireGuardKeyPair(int dedicatedIpId);
    Task<List<Location>> GetUserDedicatedIpLocations();
    bool LocationSynchronized { get; }
}
