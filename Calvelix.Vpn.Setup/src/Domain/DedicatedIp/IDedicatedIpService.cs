/*
 * Declares dedicated IP operations keyed by an integer id: token activation and deletion, syncing
 * with a User, fetching a WireGuard key pair and listing locations. It also has a Status property
 * with a change event.
 */
using Calvelix.Domain.Authentication;
using Calvelix.Domain.DedicatedIp.Events;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Wireguard;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Domain.DedicatedIp
{
    public interface IDedicatedIpService
    {
        DedicatedIpStatuses Status { get; }
        event EventHandler<DedicatedIpStatusChangedEventArgs> StatusChanged;

        Task ActivateToken(string token);
        Task SyncData(User user);
        Task DeleteToken(int dedicatedIpId);
        Task<KeyPair> GetDedicatedIpWireGuardKeyPair(int dedicatedIpId);
        Task<List<Location>> GetUserDedicatedIpLocations();
    }
}
