using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Service.Features.VpnConnection.Contexts;

/// <summary>
/// The transaction a context holds before a real one is started: it records nothing, and its
/// children are itself.
/// </summary>
public sealed class EmptyTransaction : IPerformanceTransaction
{
    public static readonly EmptyTransaction Value = new();

    private EmptyTransaction()
    {
    }

    public bool IsFinished => true;

    public IPerformanceTransaction StartChild(string operation) => this;

    public void SetTag(string key, string value)
    {
    }

    public void Finish()
    {
    }

    public void Cancel()
    {
    }

    public void Dispose()
    {
    }
}
