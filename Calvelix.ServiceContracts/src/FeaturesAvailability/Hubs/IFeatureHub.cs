/*
 * Declares one client-to-server invoke that sends an array of experiment updates in a single call.
 */
using Calvelix.Messaging.CommunicationProtocol;
using Calvelix.ServiceContracts.FeaturesAvailability.Models;

namespace Calvelix.ServiceContracts.FeaturesAvailability.Hubs;

public interface IFeatureHub
{
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task UpdateExperiments(ExperimentUpdateModel[] experimentUpdates);
}
