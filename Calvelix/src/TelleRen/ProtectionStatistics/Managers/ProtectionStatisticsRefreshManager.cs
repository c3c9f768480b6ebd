/*
 * Keeps a periodic statistics refresh running only while refresh is enabled and the realtime or
 * the net protection client reports its status as On. Enable, Disable and the two
 * protection-change handlers each take the same async lock and then re-evaluate, so flag changes
 * and timer start or stop never interleave. Each status check asks the clients afresh. Each timer
 * tick asks the statistics client to refresh, but only while the app window is visible.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TelleRen.ProtectionStatistics.Options;
using Calvelix.Application.Initialization;
using Calvelix.AntivirusService.Contracts.NetProtection.Events;
using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Models;
using Calvelix.Infrastructure.Antivirus.Clients;
using Caliburn.Micro;
using Calvelix.Domain.Concurrency;
using Calvelix.Utilities;

namespace TelleRen.ProtectionStatistics.Managers;

public class ProtectionStatisticsRefreshManager : IProtectionStatisticsRefreshManager, IHandle<RealtimeProtectionChanged>, IHandle<NetProtectionChanged>
{
    private readonly StatisticsOptions _options;
    private readonly IRealtimeProtectionClient _realtimeProtectionClient;
    private readonly INetProtectionClient _netProtectionClient;
    private readonly ITimerObsolete _refreshTimer;
    /// <summary>
    /// Serialises every path that reads or writes _isEnabled or touches the timer, so a change
    /// event arriving during Enable or Disable waits its turn.
    /// </summary>
    private readonly AsyncLock _sync = new();
    private readonly IAppService _appService;
    private readonly IProtectionStatisticsClient _protectionStatisticsClient;
    /// <summary>
    /// Stays false until Enable is called, and while it is false HandleMonitoring always stops the
    /// timer, so protection-change events alone cannot start refreshing.
    /// </summary>
    private bool _isEnabled;

    public ProtectionStatisticsRefreshManager(
        IRealtimeProtectionClient realtimeProtectionClient,
        INetProtectionClient netProtectionClient,
        IProtectionStatisticsClient protectionStatisticsClient,
        ITimerObsolete refreshTimer,
        IAppService appService,
        StatisticsOptions options)
    {
        _protectionStatisticsClient = protectionStatisticsClient;
        _realtimeProtectionClient = realtimeProtectionClient;
        _netProtectionClient = netProtectionClient;
        _refreshTimer = refreshTimer;
        _appService = appService;
        _options = options;
    }

    /// <summary>
    /// The message content is not read; the current status is queried from the clients inside
    /// HandleMonitoring.
    /// </summary>
    public async Task HandleAsync(NetProtectionChanged message, CancellationToken cancellationToken)
    {
        using (await _sync.LockAsync())
        {
            await HandleMonitoring();
        }
    }

    public async Task HandleAsync(RealtimeProtectionChanged message, CancellationToken cancellationToken)
    {
        using (await _sync.LockAsync())
        {
            await HandleMonitoring();
        }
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
            StopTimer();
        }
    }

    /// <summary>
    /// Net protection is queried only when realtime protection is not On. For example, realtime On
    /// starts the timer without asking the net client, while both off, or refresh being disabled,
    /// falls through to StopTimer.
    /// </summary>
    private async Task HandleMonitoring()
    {
        if (_isEnabled)
        {
            var isAnyProtectionOn = await IsRealtimeProtectionOn();
            if (!isAnyProtectionOn)
            {
                isAnyProtectionOn = await IsNetProtectionOn();
            }

            if (isAnyProtectionOn)
            {
                StartTimer();
                return;
            }
        }

        StopTimer();
    }

    /// <summary>
    /// Only a status equal to On counts; every other value is treated as off.
    /// </summary>
    private async Task<bool> IsRealtimeProtectionOn()
        => (await _realtimeProtectionClient.GetRealtimeProtectionStatus()).GetValueOrDefault() == RealtimeProtectionStatus.On;

    private async Task<bool> IsNetProtectionOn()
        => (await _netProtectionClient.GetStatus()).GetValueOrDefault() == NetProtectionStatus.On;

    /// <summary>
    /// The IsRunning check keeps repeated change events from calling Start again on a timer that is
    /// already running.
    /// </summary>
    private void StartTimer()
    {
        if (!_refreshTimer.IsRunning)
        {
            _refreshTimer.Start(_options.ProtectionsRefreshInterval, Refresh, true);
        }
    }

    private void StopTimer()
    {
        if (_refreshTimer.IsRunning)
        {
            _refreshTimer.Stop();
        }
    }

    /// <summary>
    /// Skipping the call while the window is hidden leaves the timer running, so refreshing resumes
    /// on the next tick after the window shows again.
    /// </summary>
    private async Task Refresh()
    {
        if (!_appService.IsWindowVisible())
        {
            return;
        }
        await _protectionStatisticsClient.RefreshStatistics();
    }
}
