/*
 * Writes NLog entries for the publish, start, finish and failure stages of message handling.
 * Entries are keyed by the message's generic type argument. Types listed in the options are
 * skipped for the publish, start and finish entries, but failures are logged for every type. When
 * a handler finishes, its duration is logged to two decimals and repeated as a warning if it
 * exceeds the configured threshold. Each callback logs synchronously and returns a completed task.
 */
using System.Globalization;
using Calvelix.Messaging.Logging;
using NLog;

namespace Calvelix.Messaging.Notifiers;

public class LoggingMessageHandlingNotifier : IMessageHandlingNotifier
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly MessagingLoggingOptions _loggingOptions;

    public LoggingMessageHandlingNotifier(MessagingLoggingOptions loggingOptions)
    {
        _loggingOptions = loggingOptions;
    }

    public Task PublishingMessage<TMessage>()
    {
        Type messageType = MessageType<TMessage>();

        if (ShouldIgnoreMessageLog(messageType))
        {
            return Task.CompletedTask;
        }

        _logger.Info($"Publishing message {messageType.FullName}");
        return Task.CompletedTask;
    }

    public Task BeforeMessageHandling<TMessage>(Type handlerType)
    {
        Type messageType = MessageType<TMessage>();

        if (ShouldIgnoreMessageLog(messageType))
        {
            return Task.CompletedTask;
        }

        _logger.Info($"Handler {handlerType.FullName} handling message: {messageType.FullName}");

        return Task.CompletedTask;
    }

    public Task AfterMessageHandled<TMessage>(Type handlerType, TimeSpan duration)
    {
        Type messageType = MessageType<TMessage>();

        if (ShouldIgnoreMessageLog(messageType))
        {
            return Task.CompletedTask;
        }

        // Invariant culture fixes the decimal point regardless of locale. For example, 1.234
        // seconds becomes "1.23".
        var totalSeconds = duration.TotalSeconds.ToString("0.00", CultureInfo.InvariantCulture);

        _logger.Info($"Handler {handlerType.FullName} finished handling message: {messageType.FullName}. " +
                     $"Duration: {totalSeconds}s");

        // The comparison is strict, so a duration exactly equal to the threshold produces no
        // warning.
        if (duration > _loggingOptions.ExecutionDurationThreshold)
        {
            _logger.Warn($"Handler {handlerType.FullName} took longer than expected to handle message: {messageType.FullName}. " +
                         $"Duration: {totalSeconds}s");
        }

        return Task.CompletedTask;
    }

    public Task FailedToHandleMessage<TMessage>(Type handlerType, Exception exception)
    {
        Type messageType = MessageType<TMessage>();

        // The exception message is put into the text, and the full exception is also passed to the
        // logger.
        var message = $"Handler {handlerType.FullName} failed to handle {messageType.FullName}: {exception.Message}";

        _logger.Error(exception, message);

        return Task.CompletedTask;
    }

    private bool ShouldIgnoreMessageLog(Type messageType)
    {
        // The match is on the exact type. A message type derived from an ignored type is still
        // logged.
        return _loggingOptions.IgnoreLoggingForMessages.Contains(messageType);
    }

    private static Type MessageType<T>() => typeof(T);
}
