/*
 * Declares two client-to-server invokes that each send one update model: one for an available
 * domain and one for restricted mode.
 */
using Calvelix.Messaging.CommunicationProtocol;
using Calvelix.ServiceContracts.RestrictedMode.Models;

namespace Calvelix.ServiceContracts.RestrictedMode.Hubs;

public interface IRestrictedModeHub
{
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task UpdateAvailableDomain(AvailableDomainUpdateModel availableDomain);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task UpdateRestrictedMode(RestrictedModeUpdateModel restrictedMode);
}
