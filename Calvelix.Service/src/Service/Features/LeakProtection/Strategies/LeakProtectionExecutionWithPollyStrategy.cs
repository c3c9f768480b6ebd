/*
 * Runs a leak protection action under a pessimistic Polly timeout of LeakProtectionEnableTimeout.
 * No exception reaches the caller: a timeout is logged and sent as an analytics event, and any
 * other exception is only logged. The action always receives CancellationToken.None instead of the
 * caller's token.
 */
using NLog;

using Polly;
using Polly.Timeout;

using Calvelix.Service.Application.Options;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Service.Features.LeakProtection.Strategies;

public class LeakProtectionExecutionWithPollyStrategy : ILeakProtectionExecutionStrategy
{
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly LeakProtectionOptions _options;
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public LeakProtectionExecutionWithPollyStrategy(IAnalyticsLogger analyticsLogger, LeakProtectionOptions options)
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
        try
        {
            _logger.Info("Executing action with polly timeout strategy");
            var timeoutPolicy = CreateTimeoutPolicy(_options.LeakProtectionEnableTimeout);
            // With the pessimistic strategy, Polly stops waiting when the timeout elapses and
            // throws TimeoutRejectedException even though the action has no token. The action's
            // task itself keeps running.
            await timeoutPolicy.ExecuteAsync(() => action(CancellationToken.None));
        }
        catch (TimeoutRejectedException ex)
        {
            _logger.Error(ex, errorMessage);

            _analyticsLogger.Event(analyticsEventName, new PropertyDictionary
            {
                { "ErrorMessage", errorMessage }
            });
        }
        catch (Exception ex)
        {
            // Any other exception, including one thrown by the action, is logged with the same
            // message and swallowed. No analytics event is sent.
            _logger.Error(ex, errorMessage);
        }
    }

    private static AsyncTimeoutPolicy CreateTimeoutPolicy(TimeSpan timeout)
    {
        return Policy.TimeoutAsync(timeout, TimeoutStrategy.Pessimistic);
    }
}
