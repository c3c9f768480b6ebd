namespace Calvelix.Messaging;

/// <summary>
/// Marks a message that can be published through <see cref="IEventAggregator" />.
/// </summary>
public interface IEvent
{
}
