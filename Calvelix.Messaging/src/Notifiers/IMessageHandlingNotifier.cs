namespace Calvelix.Messaging.Notifiers;

/// <summary>
/// Notifier used to signal handling of messages
/// </summary>
public interface IMessageHandlingNotifier
{
    /// <summary>
    /// Called once per publish. TMessage is the static type given to PublishAsync.
    /// </summary>
    Task PublishingMessage<TMessage>();
    Task BeforeMessageHandling<TMessage>(Type handlerType);

    Task AfterMessageHandled<TMessage>(Type handlerType, TimeSpan duration);

    /// <summary>
    /// Called at most once per subscriber per publish, with the subscriber's runtime type.
    /// </summary>
    Task FailedToHandleMessage<TMessage>(Type handlerType, Exception exception);
}
