/*
 * Delivers published messages to subscribed objects. Each subscriber is wrapped in a
 * SequentialHandler that holds it through a weak or strong reference. Subscribe, Unsubscribe and
 * the snapshot taken by PublishAsync all lock the same handler list. PublishAsync awaits
 * subscribers one at a time, reports each failure to the notifier without stopping, and then drops
 * handlers whose weakly held subscriber has been collected.
 */
using Calvelix.Messaging.Notifiers;
using Calvelix.Messaging.References;

namespace Calvelix.Messaging;

/// <inheritdoc cref="IEventAggregator" />
public class EventAggregator : IEventAggregator
{
    private readonly List<SequentialHandler> _handlers = [];
    private readonly IMessageHandlingNotifier _messageHandlingNotifier;

    public EventAggregator()
        : this(new EmptyMessageHandlingNotifier())
    {
    }

    public EventAggregator(IMessageHandlingNotifier messageHandlingNotifier)
    {
        _messageHandlingNotifier = messageHandlingNotifier;
    }

    /// <inheritdoc />
    public void Subscribe(object subscriber, bool weakReference = true)
    {
        EnsureNotNull(subscriber);

        lock (_handlers)
        {
            // Matching is by reference identity, so subscribing the same instance twice keeps the
            // first entry, even when the weakReference flag differs.
            if (_handlers.Any(x => x.Matches(subscriber)))
            {
                return;
            }

            // A weak reference lets the subscriber be garbage collected while still subscribed. A
            // strong one keeps it alive until Unsubscribe is called.
            IReference reference = weakReference
                ? new References.WeakReference(subscriber)
                : new StrongReference(subscriber);

            _handlers.Add(new SequentialHandler(reference, _messageHandlingNotifier));
        }
    }

    /// <inheritdoc />
    public bool Unsubscribe(object subscriber)
    {
        EnsureNotNull(subscriber);

        lock (_handlers)
        {
            SequentialHandler? handler = _handlers.FirstOrDefault(x => x.Matches(subscriber));

            if (handler == null)
            {
                return false;
            }

            _handlers.Remove(handler);
            return true;
        }
    }

    /// <inheritdoc />
    public async Task PublishAsync<TMessage>(TMessage message, CancellationToken cancellationToken = default)
        where TMessage : class, IEvent
    {
        await _messageHandlingNotifier.PublishingMessage<TMessage>();

        EnsureNotNull(message);

        SequentialHandler[] handlers;

        lock (_handlers)
        {
            // The copy lets handlers run without the lock held. Subscribe or Unsubscribe calls
            // made during publication change the list but not this loop, so a subscriber added
            // mid-publish only receives later messages.
            handlers = _handlers.ToArray();
        }

        foreach (var handler in handlers)
        {
            try
            {
                await handler.Handle(message, cancellationToken);
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so one failing subscriber does not stop the
                // others, and PublishAsync still completes normally.
                await _messageHandlingNotifier.FailedToHandleMessage<TMessage>(handler.HandlerType, ex);
            }
        }

        // Only handlers from this snapshot are checked. Handlers that became dead after the copy
        // are left for a later publish.
        RemoveDeadHandlers(handlers);
    }

    private void RemoveDeadHandlers(IEnumerable<SequentialHandler> handlers)
    {
        List<SequentialHandler> deadHandlers = handlers
            .Where(h => h.IsDead)
            .ToList();

        if (!deadHandlers.Any())
        {
            return;
        }

        lock (_handlers)
        {
            deadHandlers.ForEach(x => _handlers.Remove(x));
        }
    }

    private static void EnsureNotNull<T>(T value)
        where T : class
    {
        if (value == null)
        {
            throw new ArgumentNullException(nameof(value));
        }
    }
}
