namespace Calvelix.Messaging.CommunicationProtocol;

/// <summary>
/// How a hub contract member is called.
/// </summary>
public enum MessageType
{
    Invoke,
}
