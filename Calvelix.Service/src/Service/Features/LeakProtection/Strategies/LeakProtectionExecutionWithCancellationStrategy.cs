/*
 * Runs a leak protection action with a token that cancels after LeakProtectionEnableTimeout or
 * when the caller's token cancels. A timeout is sent as an analytics event and rethrown as
 * LeakProtectionTimeoutException. Other exceptions propagate unchanged.
 */
using NLog;

using Calvelix.Service.Application.Options;
using Calvelix.Service.Features.LeakProtection.Exceptions;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Service.Features.LeakProtection.Strategies;

public class LeakProtectionExecutionWithCancellationStrategy : ILeakProtectionExecutionStrategy
{
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly LeakProtectionOptions _options;
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public LeakProtectionExecutionWithCancellationStrategy(IAnalyticsLogger analyticsLogger, LeakProtectionOptions options)
    {
        _analyticsLogger = analyticsLogger;
        _options = options;
    }

    public async Task Execute(
        Func<CancellationToken, Task> action,
        string errorMessage,
        string analyticsEventName,
        CancellationToken token)
    {
        _logger.Info("Executing action with cacellation strategy");
        try
        {
            // The linked source cancels when either the caller's token or its own timer fires. It
            // is disposed when the try block ends.
            using var cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(token);
            // Cancellation only works if the action observes the token. An action that ignores it
            // keeps running past the timeout, and no timeout error is raised.
            cancellationSource.CancelAfter(_options.LeakProtectionEnableTimeout);
            await action(cancellationSource.Token);
        }
        catch (OperationCanceledException) when (!token.IsCancellationRequested)
        {
            // The filter restricts this branch to the internal timer. If the caller's own token
            // was cancelled, the OperationCanceledException propagates as is.
            var errorDetails = "Failed to execute leak protection action in time";
            SendAnalytics(analyticsEventName, errorDetails);
            throw new LeakProtectionTimeoutException(errorDetails);
        }
    }

    /// <summary>
    /// The first argument becomes the analytics event name, and the text is attached under
    /// "ErrorMessage".
    /// </summary>
    private void SendAnalytics(string message, string errorMessage)
    {
        _analyticsLogger.Event(message, new PropertyDictionary
        {
            { "ErrorMessage", errorMessage }
        });
    }
}
