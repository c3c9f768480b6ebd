/*
 * Turns error callbacks into analytics records: each call puts the message under a single "Error"
 * property and logs a named event, and the exception overload first logs the exception with those
 * same properties.
 */
using Calvelix.Utilities.Security;

namespace Calvelix.Utilities.Windows.Analytics.Callbacks;

public class ErrorCallbackAnalyticsLogger : IErrorCallbacks
{
    private readonly IAnalyticsLogger _logger;
    private readonly ErrorCallbackAnalyticsOptions _options;

    public ErrorCallbackAnalyticsLogger(IAnalyticsLogger logger, ErrorCallbackAnalyticsOptions options)
    {
        _logger = logger;
        _options = options;
    }

    public void OnError(Exception exception, string errorMessage)
    {
        var properties = CreateProperties(errorMessage);
        _logger.Error(exception, properties);
        // Both overloads use the one configured event name, so errors with and without an
        // exception land under the same event.
        _logger.Event(_options.EventName, properties);
    }

    public void OnError(string errorMessage)
    {
        var properties = CreateProperties(errorMessage);
        _logger.Event(_options.EventName, properties);
    }

    private static PropertyDictionary CreateProperties(string errorMessage) =>
        new()
        {
            { "Error", errorMessage }
        };
}
