/*
 * Shared base for analytics trackers: it receives the three session-lifecycle messages through
 * Caliburn.Micro's IHandle and forwards each to a virtual hook that does nothing unless a subclass
 * overrides it. Subclasses write their figures through UpdateSessionAnalytics, which hands a
 * mutation of the session's statistics to the repository. The mutation is keyed either by an
 * explicit session id or by the shared session tracker's current id.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.VPN.Events;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Vpn.VpnSessionStatistics.Messages;

namespace Calvelix.Vpn.VpnSessionStatistics.Trackers;

public abstract class AnalyticsTracker :
    IHandle<AnalyticsSessionStarted>,
    IHandle<AnalyticsSessionBeforeFinished>,
    IHandle<AnalyticsSessionFinished>
{
    private readonly IVpnSessionAnalyticsRepository _vpnStatisticsRepository;
    private readonly ISessionAnalyticsTracker _sessionTracker;

    protected AnalyticsTracker(IVpnSessionAnalyticsRepository vpnStatisticsRepository, ISessionAnalyticsTracker sessionTracker)
    {
        _vpnStatisticsRepository = vpnStatisticsRepository;
        _sessionTracker = sessionTracker;
    }
    
    /// <summary>
    /// Read from the shared session tracker on every access, so it is null whenever that tracker
    /// holds no session.
    /// </summary>
    public string? SessionId => _sessionTracker.SessionId;

    /// <summary>
    /// The cancellation token is not passed on to the hook.
    /// </summary>
    public async Task HandleAsync(AnalyticsSessionFinished message, CancellationToken cancellationToken)
    {
        await HandleSessionEnd(message);
    }
    
    public async Task HandleAsync(AnalyticsSessionBeforeFinished message, CancellationToken cancellationToken)
    {
        await HandleBeforeSessionEnd(message);
    }

    public async Task HandleAsync(AnalyticsSessionStarted message, CancellationToken cancellationToken)
    {
        await HandleSessionStart(message);
    }

    protected virtual Task HandleSessionStart(AnalyticsSessionStarted message)
    {
        return Task.CompletedTask;
    }

    protected virtual Task HandleBeforeSessionEnd(AnalyticsSessionBeforeFinished message)
    {
        return Task.CompletedTask;
    }

    protected virtual Task HandleSessionEnd(AnalyticsSessionFinished message)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// When the shared tracker has no current session, the change is dropped and the repository is
    /// not called.
    /// </summary>
    protected async Task UpdateSessionAnalytics(System.Action<Calvelix.Persistence.Contracts.VpnSessionAnalytics.VpnSessionStatistics> action)
    {
        var sessionId = _sessionTracker.SessionId;
        if (sessionId is null)
        {
            return;
        }

        await UpdateSessionAnalytics(sessionId, action);
    }

    protected async Task UpdateSessionAnalytics(string sessionId, System.Action<Calvelix.Persistence.Contracts.VpnSessionAnalytics.VpnSessionStatistics> action)
    {
        await _vpnStatisticsRepository.UpdateStatistics(sessionId, action);
    }

    /// <summary>
    /// Joins code and message with a hyphen and puts None in place of a null message, so a code
    /// that renders as 42 with no message gives 42-None.
    /// </summary>
    protected static string CreateError(VpnErrorOccurredOnConnectionAttempt errorOccured)
    {
        return $"{errorOccured.ErrorCode}-{errorOccured.ErrorMessage ?? "None"}";
    }
}
