/*
 * A no-op notifier whose callbacks all return an already completed task. The parameterless
 * EventAggregator constructor uses it, so publishing works without any notifier being supplied.
 */
namespace Calvelix.Messaging.Notifiers;

/// <summary>
/// Notifier used to signal handling of messages
/// </summary>
public class EmptyMessageHandlingNotifier : IMessageHandlingNotifier
{
    public Task PublishingMessage<TMessage>() => Task.CompletedTask;

    public Task BeforeMessageHandling<TMessage>(Type handlerType) => Task.CompletedTask;

    public Task AfterMessageHandled<TMessage>(Type handlerType, TimeSpan duration) => Task.CompletedTask;

    public Task FailedToHandleMessage<TMessage>(Type handlerType, Exception exception) => Task.CompletedTask;
}
