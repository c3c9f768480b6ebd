/*
 * Wraps one subscriber and dispatches messages to its IHandle implementations through reflection.
 * At construction it maps each closed IHandle interface's message type to that interface's
 * HandleAsync method. On dispatch it invokes every entry whose type is assignable from the
 * message's static type, one after another. Each call is bracketed by before and after notifier
 * calls, the after call carrying the elapsed time. EventAggregator uses Matches for identity and
 * IsDead to drop weakly held subscribers that have been collected.
 */
using System.Diagnostics;
using System.Reflection;
using Calvelix.Messaging.Notifiers;
using Calvelix.Messaging.References;

namespace Calvelix.Messaging;

internal class SequentialHandler
{
    private readonly IReference _reference;
    private readonly IMessageHandlingNotifier _messageHandlingNotifier;

    private readonly Dictionary<Type, MethodInfo> _supportedHandlers = new Dictionary<Type, MethodInfo>();

    public SequentialHandler(IReference handler, IMessageHandlingNotifier messageHandlingNotifier)
    {
        _reference = handler;
        _messageHandlingNotifier = messageHandlingNotifier;
        AddHandlers(handler.Target);
    }

    /// <summary>
    /// Only a weak reference can become null, so handlers built on strong references never report
    /// dead.
    /// </summary>
    public bool IsDead => _reference.Target == null;

    public Type HandlerType => _reference.TargetType;

    public bool Matches(object instance)
    {
        return _reference.Target == instance;
    }

    public async Task Handle<TMessage>(TMessage message, CancellationToken cancellationToken)
        where TMessage : IEvent
    {
        // Reading Target once into a local keeps the instance alive for the whole loop. A null
        // value means it was collected, and nothing runs.
        var target = _reference.Target;

        if (target == null)
        {
            return;
        }

        foreach (MethodInfo handler in GetHandlersForType<TMessage>())
        {
            await _messageHandlingNotifier.BeforeMessageHandling<TMessage>(_reference.TargetType);

            var stopWatch = Stopwatch.StartNew();

            // A handler that throws or returns a faulted task ends this loop and skips
            // AfterMessageHandled. The exception reaches EventAggregator, which reports it as a
            // failure.
            await (Task)handler.Invoke(target, [message, cancellationToken]);

            stopWatch.Stop();

            await _messageHandlingNotifier.AfterMessageHandled<TMessage>(_reference.TargetType, stopWatch.Elapsed);
        }
    }

    private IEnumerable<MethodInfo> GetHandlersForType<TMessage>()
    {
        Type messageType = typeof(TMessage);

        // The check uses the static type TMessage. A handler for a base type or interface of the
        // message is therefore also invoked.
        return _supportedHandlers
            .Where(kvp => kvp.Key.IsAssignableFrom(messageType))
            .Select(kvp => kvp.Value);
    }

    private void AddHandlers(object handler)
    {
        foreach (Type handlerInterface in GetHandlerInterfaces(handler))
        {
            Type messageType = handlerInterface.GetTypeInfo().GenericTypeArguments[0];

            // The method comes from the interface type, so invoking it on the target dispatches to
            // the implementation, including explicit ones.
            MethodInfo? method = handlerInterface.GetRuntimeMethod("HandleAsync", [messageType, typeof(CancellationToken)]);

            if (method is not null)
            {
                _supportedHandlers[messageType] = method;
            }
        }
    }

    private static IEnumerable<Type> GetHandlerInterfaces(object handler)
    {
        // The runtime type is used, so IHandle interfaces implemented through base classes are
        // also found.
        return handler.GetType().GetTypeInfo().ImplementedInterfaces
            .Where(x => x.GetTypeInfo().IsGenericType && x.GetGenericTypeDefinition() == typeof(IHandle<>));
    }
}
