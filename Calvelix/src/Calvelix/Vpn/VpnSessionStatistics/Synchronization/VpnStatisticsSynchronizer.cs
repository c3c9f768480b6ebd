/*
 * Pushes one stored VPN statistics record of type T to the analytics backend and moves it through
 * its states. Synchronize claims a record through the repository, maps its data with the caller's
 * function and runs the synchronization job. It then sets the record to MarkedForDeletion on
 * success, or back to Ready on failure so a later call can retry it, and finally purges marked
 * records. Errors while claiming or updating the state are logged to both loggers and swallowed,
 * but the final purge is not wrapped.
 */
using System;
using System.Threading.Tasks;
using Calvelix.API.Analytics.Models;
using Calvelix.Persistence.Contracts.VpnSessionAnalytics;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Analytics;
using Calvelix.Vpn.VpnSessionStatistics.Options;
using Calvelix.Vpn.VpnSessionStatistics.Synchronization.Jobs;

namespace Calvelix.Vpn.VpnSessionStatistics.Synchronization;

public class VpnStatisticsSynchronizer<T> : ISessionStatsSynchronizer<T>
{
    private static readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly IVpnStatisticsRepository<T> _vpnStatisticsRepository;
    private readonly ISessionStatsSynchronizationJob _synchronizationJob;
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly ITimeProvider _timeProvider;
    private readonly SessionAnalyticsOptions _options;
    
    public VpnStatisticsSynchronizer(
        IVpnStatisticsRepository<T> vpnStatisticsRepository,
        ISessionStatsSynchronizationJob synchronizationJob,
        IAnalyticsLogger analyticsLogger,
        ITimeProvider timeProvider,
        SessionAnalyticsOptions options)
    {
        _vpnStatisticsRepository = vpnStatisticsRepository;
        _synchronizationJob = synchronizationJob;
        _analyticsLogger = analyticsLogger;
        _timeProvider = timeProvider;
        _options = options;
    }
    
    public async Task Synchronize<TApi>(Func<T, TApi> map)
        where TApi : SessionAnalytics
    {
        var sessionStats = await GetSessionStats();
        // Null means either nothing was claimed or the repository call threw; in both cases
        // nothing is sent and the purge is skipped.
        if (sessionStats == null)
        {
            return;
        }

        var analytics = map.Invoke(sessionStats.Data);
        
        var isSuccess = (await _synchronizationJob.Execute(analytics)).IsSuccess;
        var status = isSuccess ? VpnStatisticsState.MarkedForDeletion : VpnStatisticsState.Ready;
        await UpdateStatisticsStatus(sessionStats.SessionId, status);
        
        // Runs after the state update, so a record set to MarkedForDeletion above is removed in
        // this same call.
        await _vpnStatisticsRepository.DeleteStatisticsMarkedForDeletion();
    }

    private async Task<VpnStatisticsModel<T>> GetSessionStats()
    {
        try
        {
            // Asks for a record in the Synchronizing state with a cutoff of now minus
            // ReadyToSendInterval; for example, with 10 minutes at 12:00 UTC the cutoff is 11:50.
            return await _vpnStatisticsRepository.GetReadyStatisticsWithUpdatedState(
                VpnStatisticsState.Synchronizing,
                _timeProvider.NowUtc().Subtract(_options.ReadyToSendInterval));
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Failed to get session stats.");
            _analyticsLogger.Error(ex);
            return null;
        }
    }

    private async Task UpdateStatisticsStatus(string sessionId, VpnStatisticsState status)
    {
        try
        {
            await _vpnStatisticsRepository.UpdateStatisticsState(sessionId, status);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, $"Failed to update session stats state to {status}");
            _analyticsLogger.Error(ex);
        }
    }
}
