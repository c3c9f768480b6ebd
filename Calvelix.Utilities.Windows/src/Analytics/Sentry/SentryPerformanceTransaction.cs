using Sentry;

namespace Calvelix.Utilities.Windows.Analytics.Sentry;

/// <summary>
/// A Sentry transaction or one of its child spans. Disposing one that is still open finishes it.
/// </summary>
public class SentryPerformanceTransaction : IPerformanceTransaction
{
    private readonly ISpan _span;

    public SentryPerformanceTransaction(ISpan span)
    {
        _span = span;
    }

    public bool IsFinished => _span.IsFinished;

    public IPerformanceTransaction StartChild(string operation)
    {
        return new SentryPerformanceTransaction(_span.StartChild(operation));
    }

    public void SetTag(string key, string value)
    {
        _span.SetTag(key, value);
    }

    public void Finish()
    {
        _span.Finish();
    }

    public void Cancel()
    {
        _span.Finish(SpanStatus.Cancelled);
    }

    public void Dispose()
    {
        if (!_span.IsFinished)
        {
            _span.Finish();
        }
    }
}
