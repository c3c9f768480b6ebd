/*
 * Declares client-to-server invoke calls that pass a DiagnosticsCollectionModel to the server and
 * read a FeatureStatus back.
 */
using Calvelix.Messaging.CommunicationProtocol;
using Calvelix.ServiceContracts.Common;
using Calvelix.ServiceContracts.Diagnostics.Models;

namespace Calvelix.ServiceContracts.Diagnostics.Hubs;

public interface IDiagnosticsHubServer
{
  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task CollectDiagnostics(DiagnosticsCollectionModel model);

  [MessageType(MessageType.Invoke, Direction = Direction.ClientToServer)]
  Task<FeatureStatus> GetFeatureStatus();
}
