using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Windows.Analytics;

/// <summary>
/// Hands every event and error to each registered analytics backend (App Center, Sentry), in
/// registration order.
/// </summary>
public class CompositeAnalyticsLogger : IAnalyticsLogger
{
    private readonly IAnalyticsLogger[] _loggers;

    public CompositeAnalyticsLogger(IEnumerable<IAnalyticsLogger> loggers)
    {
        // Copied once, so the backend list and its order are fixed at construction.
        _loggers = loggers.ToArray();
    }

    public void Event(string eventName)
    {
        foreach (var logger in _loggers)
        {
            // No exception handling here or below: a backend that throws keeps the later backends
            // from receiving the call.
            logger.Event(eventName);
        }
    }

    public void Event(string eventName, IDictionary<string, string> properties)
    {
        foreach (var logger in _loggers)
        {
            logger.Event(eventName, properties);
        }
    }

    public void Error(Exception exception)
    {
        foreach (var logger in _loggers)
        {
            logger.Error(exception);
        }
    }

    public void Error(Exception exception, IDictionary<string, string> properties)
    {
        foreach (var logger in _loggers)
        {
            logger.Error(exception, properties);
        }
    }

    public Task Flush()
    {
        // The flushes run side by side. The task completes when all finish and faults if any
        // fails.
        return Task.WhenAll(_loggers.Select(l => l.Flush()));
    }
}
