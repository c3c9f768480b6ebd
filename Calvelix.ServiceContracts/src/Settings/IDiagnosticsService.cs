/*
 * Declares a diagnostics collection call marked server-to-client. This is the opposite direction
 * to the same-named method in IDiagnosticsHubServer.
 */
using Calvelix.Messaging.CommunicationProtocol;
using Calvelix.ServiceContracts.Common;

namespace Calvelix.ServiceContracts.Settings;

public interface IDiagnosticsService
{
  [MessageType(MessageType.Invoke, Direction = Direction.ServerToClient)]
  Task CollectDiagnostics(DiagnosticsCollectionModel model);
}
