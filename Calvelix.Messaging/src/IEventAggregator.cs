namespace Calvelix.Messaging;

/// <summary>
/// Provides to consume messages from an event aggregator
/// </summary>
public interface IEventAggregator
{
    /// <summary>
    /// Register a message handler for all message types is implements
    /// </summary>
    /// <param name="subscriber">Class implementing message handlers</param>
    /// <param name="weakReference">
    /// Specifies whether a weak reference should be used when storing the subscriber.
    /// If the value is set to false the subscriber has to be explicitly unsubscribed.</param>
    void Subscribe(object subscriber, bool weakReference = true);

    /// <summary>
    /// Removes subscriber from an event aggregator. Ensures that provided subscriber will
    /// not be invoked with message handlers methods.
    /// </summary>
    bool Unsubscribe(object subscriber);

    /// <summary>
    /// Publishes a message to subscribers
    /// </summary>
    /// <typeparam name="T">Type of message to publish</typeparam>
    /// <param name="message">Instance of message to publish</param>
    Task PublishAsync<T>(T message, CancellationToken cancellationToken = default)
        where T : class, IEvent;
}
