/*
 * Runs the exit sequence when an ApplicationShutdownRequested message arrives. It logs the reason,
 * sends an exit analytics event, and publishes AppClosed and waits for it. Then, in order, it
 * disconnects the VPN, turns IP split tunneling off without saving the change, runs the shared
 * shutdown routine and finally shuts down the WPF application. The shutdown reason selects both
 * the analytics action name and the disconnect intent.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Application.Processes.Strategies;
using Calvelix.Common.Shutdown.Events;
using Calvelix.Common.Shutdown.Messages;
using Calvelix.Common.Shutdown.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Analytics.EventsParameters.VpnEvents;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Utilities;
using Execute = Caliburn.Micro.Execute;

namespace Calvelix.Common.Shutdown.Managers;

[Localizable(false)]
public class ApplicationShutdownProcessManager : IHandle<ApplicationShutdownRequested>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IAnalyticsController _analyticsController;
    private readonly IIpSplitTunnelingManager _ipSplitTunnelingManager;
    private readonly IApplicationShutdown _applicationShutdown;
    private readonly ISplitTunnelingStorage _splitTunnelingStorage;
    private readonly IEventAggregator _eventAggregator;

    public ApplicationShutdownProcessManager(IVpnConnectionManager vpnConnectionManager,
        IAnalyticsController analyticsController,
        IIpSplitTunnelingManager ipSplitTunnelingManager,
        IApplicationShutdown applicationShutdown,
        ISplitTunnelingStorage splitTunnelingStorage,
        IEventAggregator eventAggregator)
    {
        _vpnConnectionManager = vpnConnectionManager;
        _analyticsController = analyticsController;
        _ipSplitTunnelingManager = ipSplitTunnelingManager;
        _splitTunnelingStorage = splitTunnelingStorage;
        _applicationShutdown = applicationShutdown;
        _eventAggregator = eventAggregator;
    }

    public async Task HandleAsync(ApplicationShutdownRequested message, CancellationToken cancellationToken)
    {
        _logger.Fatal($"Exiting application, reason: {message.Reason}");

        SendExitAnalytics(message.Reason);
        await _eventAggregator.PublishOnUIThreadAsync(new AppClosed());

        // If any step throws, the remaining steps are skipped and the exception is only logged, so
        // Application.Shutdown is not reached in that case.
        try
        {
            await DisconnectVpn(message.Reason);
            await DisableSplitTunneling();
            await ShutdownApplication();
        }
        catch (System.Exception e)
        {
            _logger.Error(e, "Something went wrong before shutdown.");
        }
    }

    private async Task DisconnectVpn(ShutdownReason reason)
    {
        // The disconnect is skipped only when the state is Disconnected and IsPauseVpnDisabled
        // returns true; in every other combination Disconnect is called.
        if (_vpnConnectionManager.VpnState is VpnState.Disconnected && _vpnConnectionManager.IsPauseVpnDisabled())
        {
            return;
        }

        var disconnectReason = GetDisconnectReason(reason);

        await _vpnConnectionManager.Disconnect(disconnectReason);
    }

    private async Task ShutdownApplication()
    {
        await _applicationShutdown.Execute();
        // Runs only after the awaited shutdown routine finishes. The WPF shutdown is marshalled to
        // the UI thread, and a null Application.Current makes it a no-op.
        Execute.OnUIThread(() => System.Windows.Application.Current?.Shutdown());
    }

    private void SendExitAnalytics(ShutdownReason reason)
    {
        _analyticsController.TriggerEvent("Exit", GetExitAction(reason)).Forget();
    }

    private async Task DisableSplitTunneling()
    {
        // Does nothing when the VPN state is Disconnected or when storage says IP split tunneling
        // is off. This state is read after DisconnectVpn has completed.
        if (_vpnConnectionManager.VpnState == VpnState.Disconnected)
        {
            return;
        }

        if (!await _splitTunnelingStorage.GetIpSplitTunnelingEnabled())
        {
            return;
        }

        await _ipSplitTunnelingManager.DisableIpSplitTunnelingWithoutSaving();
    }

    /// <summary>
    /// Three reasons get fixed action names; for example, ApplicationUpdate becomes
    /// "UpdateManager". Any other reason is sent under its enum name.
    /// </summary>
    private static string GetExitAction(ShutdownReason reason) =>
        reason switch
        {
            ShutdownReason.ApplicationUpdate => "UpdateManager",
            ShutdownReason.Diagnostics => "Diagnostics",
            ShutdownReason.TrayPopUp => "TrayPopUp",
            _ => reason.ToString(),
        };

    /// <summary>
    /// Only ApplicationUpdate maps to the AppUpdate intent; every other reason disconnects as
    /// AppClose.
    /// </summary>
    private static ConnectionChangeIntent GetDisconnectReason(ShutdownReason reason) =>
        reason switch
        {
            ShutdownReason.ApplicationUpdate => ConnectionChangeIntent.AppUpdate,
            _ => ConnectionChangeIntent.AppClose,
        };
}
