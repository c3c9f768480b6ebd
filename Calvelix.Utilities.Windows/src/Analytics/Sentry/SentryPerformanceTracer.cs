using Sentry;

namespace Calvelix.Utilities.Windows.Analytics.Sentry;

/// <summary>
/// Starts Sentry transactions; name is the transaction name and action its operation.
/// </summary>
public class SentryPerformanceTracer : IPerformanceTracer
{
    public IPerformanceTransaction Start(string name, string action)
    {
        return new SentryPerformanceTransaction(SentrySdk.StartTransaction(name, action));
    }
}
