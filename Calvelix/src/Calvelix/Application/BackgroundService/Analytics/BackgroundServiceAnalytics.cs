/*
 * Reports that the background service is down to analytics and resets when the service comes back.
 * Each BackgroundServiceNotRunning message sends an analytics event built from the failure reason,
 * the Windows service status, the time since this object was created and an experiment flag. An
 * error report is sent only for the first such message after a BackgroundServiceRunning message,
 * or after construction. A BackgroundServiceRunning message re-arms that error report. Outside
 * release builds, the event details are also written to the NLog log.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Application.BackgroundService.Events;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.ServiceNotRunning;
using Calvelix.Domain.Settings;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.Application.BackgroundService.Analytics;

public class BackgroundServiceAnalytics :
    IHandle<BackgroundServiceNotRunning>,
    IHandle<BackgroundServiceRunning>
{
    private static readonly NLog.ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly ITimeProvider _timeProvider;
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly IEnvironmentNameProvider _environmentNameProvider;
    private readonly IWindowsServiceProvider _serviceProvider;
    private readonly SettingsStorage _settingsStorage;

    /// <summary>
    /// Captured once at construction, so "Occurred after" measures time since this object was
    /// created, not since the service stopped.
    /// </summary>
    private readonly DateTime _appStartTime;

    /// <summary>
    /// Starts true, so the first not-running message after startup also sends an error report.
    /// </summary>
    private bool _backgroundServiceRunning = true;

    public BackgroundServiceAnalytics(
        ITimeProvider timeProvider,
        IAnalyticsLogger analyticsLogger,
        IEnvironmentNameProvider environmentNameProvider,
        IWindowsServiceProvider serviceProvider,
        SettingsStorage settingsStorage)
    {
        _timeProvider = timeProvider;
        _analyticsLogger = analyticsLogger;
        _environmentNameProvider = environmentNameProvider;
        _serviceProvider = serviceProvider;
        _settingsStorage = settingsStorage;

        _appStartTime = timeProvider.NowUtc();
    }

    public async Task HandleAsync(BackgroundServiceNotRunning message, CancellationToken cancellationToken)
    {
        // Awaited before the flag check, so every not-running message is tracked as an event,
        // including repeats during one outage.
        await TrackEvent(message.Reason);

        // Only the transition from running to not running sends an error report, giving one report
        // per outage until a running message sets the flag again.
        if (_backgroundServiceRunning)
        {
            _backgroundServiceRunning = false;

            TrackError(message.Reason);
        }
    }

    public Task HandleAsync(BackgroundServiceRunning message, CancellationToken cancellationToken)
    {
        _backgroundServiceRunning = true;
        return Task.CompletedTask;
    }

    private async Task TrackEvent(ServiceNotRunningEventArgs eventArgs)
    {
        var details = await GetEventDetails(eventArgs);

        _analyticsLogger.Event("Vpn_Common_BackgroundServiceNotRunning", details);

        if (!_environmentNameProvider.IsRelease)
        {
            _logger.Info("Background service not running:");

            foreach (var kvp in details)
            {
                _logger.Info($"{kvp.Key}: {kvp.Value}");
            }
        }
    }

    [System.ComponentModel.Localizable(false)]
    private async Task<Dictionary<string, string>> GetEventDetails(ServiceNotRunningEventArgs eventArgs)
    {
        // Can be negative if the system clock moved backwards after construction.
        var runtime = _timeProvider.NowUtc() - _appStartTime;
        // When no service has this name, vpnService is null: "VPN service exists" becomes False,
        // the status text is empty, and CompositeStatus then starts with "-".
        var vpnService = _serviceProvider.GetService("Calvelix Service");
        var shouldExtendAuthTimeout = await IsExtendedAuthTimeoutFeatureEnabled();

        var message = eventArgs.Exception?.ToString() ?? "no_exception";
        var shortMessage = eventArgs.Exception?.Message ?? "no_exception";

        // The custom hh format shows only the hours component, so 26 h 5 min 3 s gives "02:05:03".
        string occuredAfter = $"{runtime:hh\\:mm\\:ss}";

        // TimeSpan custom formats print no sign, so a negative runtime such as -00:00:05 would
        // read "00:00:05" without the prefix added below.
        if (runtime < TimeSpan.Zero)
        {
            _logger.Warn("Property 'Occured after' has negative time. Most likely due to machine datetime manually changed.");
            occuredAfter = $"-{occuredAfter}";
        }

        // CompositeStatus joins the service status, the connection state and the short exception
        // message with dashes, and adds "-Failed to recover connection" when that flag is set.
        return new Dictionary<string, string>
        {
            {"VPN service exists", $"{vpnService != null}"},
            {"VPN service status", $"{vpnService?.Status}"},
            {"Occurred after", occuredAfter},
            {"Is auth timeout extended", shouldExtendAuthTimeout.ToString()},
            {"Is authenticated", eventArgs.ServiceConnectionState.ToString()},
            {"InnerExceptionDescription", message},
            {"Failed to recover connection", eventArgs.FailedToRecoverConnection.ToString()},
            {"CompositeStatus", $"{vpnService?.Status}-{eventArgs.ServiceConnectionState.ToString()}-{shortMessage}{(eventArgs.FailedToRecoverConnection ? "-Failed to recover connection" : "")}"}
        };
    }

    [System.ComponentModel.Localizable(false)]
    private void TrackError(ServiceNotRunningEventArgs eventArgs)
    {
        _analyticsLogger.Error(eventArgs.Exception, new Dictionary<string, string>()
        {
            { "Method", eventArgs.ExceptionOnMethodName },
        });
    }

    /// <summary>
    /// The experiments are read again on every event, so a change in the variant shows up in later
    /// events.
    /// </summary>
    private async Task<bool> IsExtendedAuthTimeoutFeatureEnabled()
    {
        var experiments = await _settingsStorage.GetExperiments();

        return experiments.HasBVariantOf("feature_windows_extended_auth_timeout");
    }
}
