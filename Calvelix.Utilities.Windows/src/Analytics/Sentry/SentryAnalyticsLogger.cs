using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sentry;

namespace Calvelix.Utilities.Windows.Analytics.Sentry;

/// <summary>
/// Sends errors to Sentry with their properties as extras. Events are kept as breadcrumbs, which
/// go out with the next error.
/// </summary>
public class SentryAnalyticsLogger : IAnalyticsLogger
{
    public void Event(string eventName)
    {
        SentrySdk.AddBreadcrumb(eventName);
    }

    public void Event(string eventName, IDictionary<string, string> properties)
    {
        SentrySdk.AddBreadcrumb(eventName, data: properties);
    }

    public void Error(Exception exception)
    {
        SentrySdk.CaptureException(exception);
    }

    public void Error(Exception exception, IDictionary<string, string> properties)
    {
        SentrySdk.CaptureException(exception, scope =>
        {
            foreach (var property in properties)
            {
                scope.SetExtra(property.Key, property.Value);
            }
        });
    }

    public Task Flush()
    {
        return SentrySdk.FlushAsync();
    }
}
