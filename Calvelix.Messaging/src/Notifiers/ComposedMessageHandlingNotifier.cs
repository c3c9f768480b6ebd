/*
 * Forwards each callback to every inner notifier and completes once all of them have completed.
 */
namespace Calvelix.Messaging.Notifiers;

public class ComposedMessageHandlingNotifier : IMessageHandlingNotifier
{
    private readonly IMessageHandlingNotifier[] _innerMessageHandlingNotifiers;

    public ComposedMessageHandlingNotifier(params IMessageHandlingNotifier[] innerMessageHandlingNotifiers)
    {
        // Copies the params array, so later changes to the caller's array do not alter the set of
        // notifiers.
        _innerMessageHandlingNotifiers = innerMessageHandlingNotifiers.ToArray();
    }

    public Task PublishingMessage<TMessage>()
    {
        return ExecuteForAllNotifiers(n => n.PublishingMessage<TMessage>());
    }

    public Task BeforeMessageHandling<TMessage>(Type handlerType)
    {
        return ExecuteForAllNotifiers(n => n.BeforeMessageHandling<TMessage>(handlerType));
    }

    public Task AfterMessageHandled<TMessage>(Type handlerType, TimeSpan duration)
    {
        return ExecuteForAllNotifiers(n => n.AfterMessageHandled<TMessage>(handlerType, duration));
    }

    public Task FailedToHandleMessage<TMessage>(Type handlerType, Exception exception)
    {
        return ExecuteForAllNotifiers(n => n.FailedToHandleMessage<TMessage>(handlerType, exception));
    }

    private async Task ExecuteForAllNotifiers(Func<IMessageHandlingNotifier, Task> execute)
    {
        // Select calls each notifier in order before anything is awaited, so their tasks run
        // concurrently. If a notifier throws synchronously, the notifiers after it are never
        // called. With no inner notifiers, the task completes at once.
        await Task.WhenAll(_innerMessageHandlingNotifiers.Select(execute).ToArray());
    }
}
