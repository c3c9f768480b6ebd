/*
 * Base class for Caliburn.Micro handlers that add data to the current analytics session record.
 * The session start and end events are passed straight to virtual hooks that subclasses override.
 * The protected helpers read the current session id from the session tracker and then change the
 * stored record through the storage. Both helpers return without touching storage when no session
 * id is set.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.API.Analytics.Models;
using Calvelix.Domain.Analytics.Sessions;
using Calvelix.Domain.Analytics.Sessions.Events;

namespace Calvelix.Infrastructure.Analytics.Sessions;

public abstract class AnalyticsTracker :
    IHandle<AnalyticsSessionStarted>,
    IHandle<AnalyticsSessionEnded>
{
    private readonly IAnalyticsDataStorage _analyticsStorage;
    private readonly ISessionAnalyticsTracker _sessionTracker;

    protected AnalyticsTracker(
        IAnalyticsDataStorage analyticsStorage,
        ISessionAnalyticsTracker sessionTracker)
    {
        _analyticsStorage = analyticsStorage;
        _sessionTracker = sessionTracker;
    }

    protected string SessionId => _sessionTracker.SessionId;

    /// <summary>
    /// Completes synchronously: the hook finishes before the completed task is returned.
    /// </summary>
    public Task HandleAsync(AnalyticsSessionStarted message, CancellationToken cancellationToken)
    {
        HandleSessionStart(message);
        return Task.CompletedTask;
    }

    public Task HandleAsync(AnalyticsSessionEnded message, CancellationToken cancellationToken)
    {
        HandleSessionEnd(message);
        return Task.CompletedTask;
    }

    protected virtual void HandleSessionStart(AnalyticsSessionStarted message) { }

    protected virtual void HandleSessionEnd(AnalyticsSessionEnded message) { }

    protected void UpdateSessionAnalytics(Action<VpnSessionAnalytics> action)
    {
        var id = _sessionTracker.SessionId;

        if (id is null)
        {
            return;
        }

        _analyticsStorage.UpdateSessionAnalytics(id, action);
    }

    protected void UpdateSessionLastServerIp()
    {
        var id = _sessionTracker.SessionId;

        if (id is null)
        {
            return;
        }

        // Backslashes are doubled before quotes are escaped, so the added backslashes are not
        // escaped a second time. For example a"b becomes a\"b and a\b becomes a\\b inside the
        // quoted literal.
        var escapedId = id.Replace("\\", "\\\\").Replace("\"", "\\\"");
        // Sets LastServerIp to ExitServerIp, or to EntryServerIp when the exit value is null, in
        // one command matched on the document key.
        _analyticsStorage.ExecuteDbCommand($"UPDATE SessionAnalytics SET LastServerIp = COALESCE(ExitServerIp, EntryServerIp) WHERE _id = \"{escapedId}\"");
    }
}
