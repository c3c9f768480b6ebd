namespace Calvelix.Messaging.CommunicationProtocol;

/// <summary>
/// Marks a type that is sent between the service and its clients as a topic message.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class TopicAttribute : Attribute
{
}
