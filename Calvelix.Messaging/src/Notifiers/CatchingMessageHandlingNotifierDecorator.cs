/*
 * Wraps another notifier so that an exception from any of its four callbacks is logged through
 * NLog and then swallowed. EventAggregator and SequentialHandler await these callbacks directly,
 * so a throwing notifier wrapped this way cannot abort a publish or a handler run.
 */
using NLog;

namespace Calvelix.Messaging.Notifiers;


public class CatchingMessageHandlingNotifierDecorator : IMessageHandlingNotifier
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IMessageHandlingNotifier _innerNotifier;

    public CatchingMessageHandlingNotifierDecorator(IMessageHandlingNotifier innerNotifier)
    {
        _innerNotifier = innerNotifier;
    }

    public Task PublishingMessage<TMessage>()
    {
        return ExecuteAndCatch(() => _innerNotifier.PublishingMessage<TMessage>());
    }

    public Task BeforeMessageHandling<TMessage>(Type handlerType)
    {
        return ExecuteAndCatch(() => _innerNotifier.BeforeMessageHandling<TMessage>(handlerType));
    }

    public Task AfterMessageHandled<TMessage>(Type handlerType, TimeSpan duration)
    {
        return ExecuteAndCatch(() => _innerNotifier.AfterMessageHandled<TMessage>(handlerType, duration));
    }

    public Task FailedToHandleMessage<TMessage>(Type handlerType, Exception exception)
    {
        return ExecuteAndCatch(() => _innerNotifier.FailedToHandleMessage<TMessage>(handlerType, exception));
    }

    /// <summary>
    /// The delegate is called inside the try block, so both a synchronous throw from the inner
    /// notifier and a faulted task it returns are caught. After logging, the returned task
    /// completes without error.
    /// </summary>
    private static async Task ExecuteAndCatch(Func<Task> execute)
    {
        try
        {
            await execute();
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Error occured during mesage handling notification");
        }
    }
}
