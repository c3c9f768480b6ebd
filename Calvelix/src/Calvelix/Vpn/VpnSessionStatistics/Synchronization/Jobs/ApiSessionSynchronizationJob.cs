/*
 * Sends one session analytics payload to the analytics API under a timeout taken from
 * SessionAnalyticsOptions.SessionSyncTimeout. It logs an error when the result is a failure and
 * returns that same result, so the caller decides the record's next state.
 */
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.API.Analytics.Clients;
using Calvelix.API.Analytics.Models;
using Calvelix.Utilities;
using Calvelix.Vpn.VpnSessionStatistics.Options;

namespace Calvelix.Vpn.VpnSessionStatistics.Synchronization.Jobs;

public class ApiSessionSynchronizationJob : ISessionStatsSynchronizationJob
{
    private readonly ISessionAnalyticsApiClient _sessionClient;
    private readonly SessionAnalyticsOptions _options;
    private readonly NLog.ILogger _logger = NLog.LogManager.GetCurrentClassLogger();

    public ApiSessionSynchronizationJob(ISessionAnalyticsApiClient sessionClient, SessionAnalyticsOptions options)
    {
        _sessionClient = sessionClient;
        _options = options;
    }
    
    public async Task<Result> Execute<T>(T analytics)
        where T : SessionAnalytics
    {
        // The token source cancels itself once SessionSyncTimeout elapses. The using declaration
        // disposes it only after the awaited send has finished.
        using var cancellationSource = new CancellationTokenSource(_options.SessionSyncTimeout);
        var result = await _sessionClient.SendAnalytics(analytics, cancellationSource.Token);
        result.OnFailure(() => _logger.Error("Failed to synchronize VPN session."));
        return result;
    }
}
