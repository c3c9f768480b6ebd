/*
 * Keeps a repeating timer refreshing protection statistics while the refresher is enabled and
 * realtime protection is On. Enable, Disable and RealtimeProtectionChanged each take the same
 * AsyncLock, set or read the state, and re-evaluate through HandleMonitoring, so start and stop
 * decisions never interleave. Each timer tick skips the refresh while the app window is not
 * visible.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application.Initialization;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.Domain.Concurrency;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;
using ITimer = Calvelix.Domain.Concurrency.ITimer;

namespace TelleRen.RealtimeProtection;

public class RealtimeProtectionStatisticsRefresher : IRealtimeProtectionStatisticsRefresher, IHandle<RealtimeProtectionChanged>
{
    private readonly RealtimeProtectionsStatisticsOptions _options;
    private readonly IRealtimeProtectionClient _realtimeProtectionClient;
    private readonly IProtectionStatisticsClient _protectionStatisticsClient;
    private readonly ITimer _refreshTimer;
    private readonly IAppService _appService;

    /// <summary>
    /// Serialises every access to _isEnabled and the start and stop decisions for the timer.
    /// </summary>
    private readonly AsyncLock _sync = new();
    private bool _isEnabled;

    public RealtimeProtectionStatisticsRefresher(
        IRealtimeProtectionClient realtimeProtectionClient,
        IProtectionStatisticsClient protectionStatisticsClient,
        ITimer refreshTimer,
        IAppService appService,
        RealtimeProtectionsStatisticsOptions options)
    {
        _realtimeProtectionClient = realtimeProtectionClient;
        _protectionStatisticsClient = protectionStatisticsClient;
        _refreshTimer = refreshTimer;
        _appService = appService;
        _options = options;
    }

    public async Task Enable()
    {
        using (await _sync.LockAsync())
        {
            _isEnabled = true;
            await HandleMonitoring();
        }
    }

    public async Task Disable()
    {
        using (await _sync.LockAsync())
        {
            _isEnabled = false;
            await HandleMonitoring();
        }
    }

    public async Task HandleAsync(RealtimeProtectionChanged message, CancellationToken cancellationToken)
    {
        using (await _sync.LockAsync())
        {
            await HandleMonitoring(message.Status);
        }
    }

    private async Task HandleMonitoring(RealtimeProtectionStatus? realtimeProtectionStatus = null)
    {
        if (_isEnabled)
        {
            // Enable and Disable pass no status, so the client is queried. A failed query counts
            // as Unknown and stops the timer. An event's status is used as given.
            var status = realtimeProtectionStatus ?? (await _realtimeProtectionClient.GetRealtimeProtectionStatus()).GetValueOrDefault(RealtimeProtectionStatus.Unknown);

            if (status == RealtimeProtectionStatus.On)
            {
                StartTimer();
                return;
            }
        }

        // Reached when disabled or for any status other than On, including Unknown.
        StopTimer();
    }

    private void StartTimer()
    {
        // The IsRunning check means repeated On events or Enable calls do not restart a timer that
        // is already running.
        if (!_refreshTimer.IsRunning)
        {
            _refreshTimer.Start(_options.RefreshInterval, Refresh, true);
        }
    }

    private void StopTimer()
    {
        if (_refreshTimer.IsRunning)
        {
            _refreshTimer.Stop();
        }
    }

    private async Task Refresh()
    {
        // Statistics are refreshed only while the app window is visible. The timer keeps running
        // either way.
        if (!_appService.IsWindowVisible())
        {
            return;
        }

        await _protectionStatisticsClient.RefreshStatistics();
    }
}
