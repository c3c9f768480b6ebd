namespace Calvelix.Messaging.CommunicationProtocol;

/// <summary>
/// Describes a hub contract member: how it is called and which side calls it.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class MessageTypeAttribute : Attribute
{
    public MessageTypeAttribute(MessageType messageType)
    {
        MessageType = messageType;
    }

    public MessageType MessageType { get; }

    public Direction Direction { get; set; }
}
