namespace Calvelix.Messaging.CommunicationProtocol;

/// <summary>
/// Which side of the hub connection calls a contract member.
/// </summary>
public enum Direction
{
    ClientToServer,
    ServerToClient,
}
