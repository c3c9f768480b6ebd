/*
 * Keeps the kill switch and the internet block ("internet kill") on the VPN service in step with
 * VPN state, pause, protocol, logout and service-connection events. Every query and command goes
 * through KillSwitchHub, which returns results rather than throwing for ordinary failures, and
 * events are raised only after the service confirms a change. The one piece of shared state is
 * _currentProtocol, which the protocol and state handlers update and the enable paths read. The
 * constructor subscribes to service connection changes, and DisposeAsync unsubscribes and lifts
 * the block.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using FluentResults;
using NLog;
using LogManager = NLog.LogManager;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.EventArguments;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Features.KillSwitch;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.KillSwitch;
using Calvelix.ServiceContracts.PauseVpn;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Features.KillSwitch;

public class KillSwitchClient :
    IKillSwitchClient,
    IAsyncDisposable,
    IHandle<PauseVpnState>,
    IHandle<VpnProtocolChanged>,
    IHandle<UserLoggedOut>,
    IHandle<VpnStateChanged>
{
    private readonly IVpnConnectionManager _vpnConnectionManager;
    private readonly IServiceHubConnection _connection;
    private readonly IVpnHubConnection _vpnHubConnection;
    /// <summary>
    /// Last protocol seen from VpnProtocolChanged or a non-disconnecting VpnStateChanged; it holds
    /// the enum default until one arrives and is what the enable paths send to the service.
    /// </summary>
    private VpnProtocol _currentProtocol;
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    public event EventHandler<bool> OnInternetKillChanged;
    public event EventHandler<EventArgs> OnInternetKillToggleFailed;
    public event EventHandler<bool> OnKillSwitchChanged;
    public event EventHandler<bool> OnKillSwitchOptionChanged;

    public KillSwitchClient(
        IVpnHubConnection vpnHubConnection,
        IServiceHubConnection connection, 
        IVpnConnectionManager vpnConnectionManager)
    {
        _vpnHubConnection = vpnHubConnection;
        _connection = connection;
        _vpnConnectionManager = vpnConnectionManager;
        // Lets the client re-announce an enabled kill switch whenever the service connection comes
        // back; DisposeAsync removes this handler.
        connection.ConnectionChanged += VpnServiceAvailabilityChanged;
    }

    public async ValueTask DisposeAsync()
    {
        _connection.ConnectionChanged -= VpnServiceAvailabilityChanged;
        // Lifts the block so it does not outlive the client; this result is not checked, and
        // exceptions from the call are not caught.
        await _vpnHubConnection.KillSwitchHub.Invoke(h => h.DisableInternetKill());
    }

    public async Task HandleAsync(PauseVpnState message, CancellationToken cancellationToken)
    {
        // Only the Paused state acts; resuming is left to the VPN state events.
        if (message.State != PauseStates.Paused)
        {
            return;
        }

        // to avoid problems with pause connection and internet kill
        await DisableInternetKillAsync();
    }

    public async Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
    {
        // disable internet kill instantly, so the user can see the internet connection as soon as possible
        try
        {
            await DisableInternetKillAsync();
        }
        catch (Domain.Errors.DomainException exception)
        {
            _logger.Error(exception, "Something went wrong while trying to turn off InternetKill on logout.");
        }
    }

    public Task HandleAsync(VpnProtocolChanged message, CancellationToken cancellationToken)
    {
        _currentProtocol = message.Protocol;
        return Task.CompletedTask;
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // Disconnecting states are ignored completely, so not even the protocol is recorded.
        if (message.State.IsDisconnecting())
        {
            return;
        }

        _currentProtocol = message.CurrentProtocol;

        // Manual connections still record the protocol but never toggle the block.
        if (message.IsManualConnection)
        {
            return;
        }

        await ToggleInternetKillAsync(
            message.State,
            message.CurrentProtocol,
            message.IsDoneWithIntent,
            message.ConnectionReason);
    }

    public async Task EnableKillSwitch()
    {
        // If the service rejects the change, nothing is raised and the following steps are
        // skipped.
        if ((await _vpnHubConnection.KillSwitchHub.Invoke(h => h.SetKillSwitch(true))).IsFailed)
        {
            _logger.Error("Failed to set Kill switch to: Enabled");
            return;
        }
        _logger.Info("Kill switch set to: Enabled");
        OnKillSwitchChanged?.Invoke(this, true);

        // When disconnected, the toggle re-reads the settings and enables the block if the kill
        // switch now reads as on and the VPN is not paused.
        if (_vpnConnectionManager.VpnState == VpnState.Disconnected)
        {
            await ToggleInternetKillAsync(_vpnConnectionManager.VpnState, _currentProtocol);
        }

        // Strict mode blocks whatever the VPN state is, unless paused; a failed query skips this
        // step.
        await (await IsStrictKillSwitchEnabledAsync()).OnSuccessAsync(async isStrictKillSwitchEnabled =>
        {
            if (isStrictKillSwitchEnabled && _vpnConnectionManager.PauseVpnState != PauseStates.Paused)
            {
                await EnableInternetKillAsync(_currentProtocol);
            }
        });
    }

    public async Task DisableKillSwitch()
    {
        if ((await _vpnHubConnection.KillSwitchHub.Invoke(h => h.SetKillSwitch(false))).IsFailed)
        {
            _logger.Error("Failed to set Kill switch to: Disabled");
            return;
        }
        _logger.Info("Kill switch set to: Disabled");
        OnKillSwitchChanged?.Invoke(this, false);

        (await IsInternetKillEnabledAsync()).OnSuccess(isInternetKillEnabled =>
        {
            if (!isInternetKillEnabled)
            {
                OnInternetKillChanged?.Invoke(this, false);
            }
        });
    }

    public async Task SetStrictKillSwitch()
    {
        if ((await _vpnHubConnection.KillSwitchHub.Invoke(h => h.SetStrictKillSwitch(true))).IsFailed)
        {
            _logger.Error("Failed to set Strict Kill switch to: Enabled");
            return;
        }

        // With the kill switch on, strict mode turns the block on when not paused, or lifts it
        // when paused while connected; with the switch off or the query failing, nothing changes.
        await (await IsKillSwitchEnabledAsync()).OnSuccessAsync(async isKillSwitchEnabled =>
        {
            if (isKillSwitchEnabled)
            {
                if (_vpnConnectionManager.PauseVpnState != PauseStates.Paused)
                {
                    await EnableInternetKillAsync(_currentProtocol);
                }

                else if (_vpnConnectionManager.VpnState == VpnState.Connected)
                {
                    await DisableInternetKillAsync();
                }
            }
        });

        // Raised even when the kill switch query failed, since only setting the option decides
        // this event.
        OnKillSwitchOptionChanged?.Invoke(this, true);
    }

    public async Task SetSoftKillSwitch()
    {
        if ((await _vpnHubConnection.KillSwitchHub.Invoke(h => h.SetStrictKillSwitch(false))).IsFailed)
        {
            _logger.Error("Failed to set Strict Kill switch to: Disabled");
            return;
        }

        // Soft mode lifts the block while connected, because the toggle logic only blocks a
        // connected VPN in strict mode.
        await (await IsKillSwitchEnabledAsync()).OnSuccessAsync(async isKillSwitchEnabled =>
        {
            if (isKillSwitchEnabled && _vpnConnectionManager.VpnState == VpnState.Connected)
            {
                await DisableInternetKillAsync();
            }
        });

        OnKillSwitchOptionChanged?.Invoke(this, false);
    }

    public async Task DisableInternetKillAsync()
    {
        // A failed result is ignored silently, with no event and no log.
        if ((await _vpnHubConnection.KillSwitchHub.Invoke(h => h.DisableInternetKill())).IsSuccess)
        {
            OnInternetKillChanged?.Invoke(this, false);
        }
    }

    public async Task EnableInternetKillAsync(VpnProtocol currentProtocol)
    {
        // The hub takes the protocol as its integer value.
        if ((await _vpnHubConnection.KillSwitchHub.Invoke(h => h.EnableInternetKill((int)currentProtocol))).IsSuccess)
        {
            OnInternetKillChanged?.Invoke(this, true);
        }
    }

    public async Task<Result<bool>> IsKillSwitchEnabledAsync()
    {
        return await _vpnHubConnection.KillSwitchHub.Get<bool>(h => h.IsKillSwitchEnabled());
    }

    public async Task<Result<bool>> IsInternetKillEnabledAsync()
    {
        return await _vpnHubConnection.KillSwitchHub.Get<bool>(h => h.IsInternetKillEnabled());
    }
    
    public async Task<Result<bool>> IsStrictKillSwitchEnabledAsync()
    {
        return await _vpnHubConnection.KillSwitchHub.Get<bool>(h => h.IsStrictKillSwitchEnabled());
    }

    /// <summary>
    /// Decides whether to block or unblock. Examples: Disconnected with the kill switch on and no
    /// pause enables the block. Connected by intent with the block on, not strict and a Regular
    /// reason disables it. Connected with the kill switch on and strict enables it.
    /// </summary>
    private async Task ToggleInternetKillAsync(
        VpnState vpnState,
        VpnProtocol currentProtocol,
        bool isDoneWithIntent = false,
        ConnectionReason connectionReason = ConnectionReason.Regular)
    {
        try
        {
            var pauseVpnState = _vpnConnectionManager.PauseVpnState;
            // While connected, a pause leaves the block untouched.
            var isPauseEnabled = pauseVpnState is PauseStates.Paused;
            if (vpnState is VpnState.Connected && isPauseEnabled)
            {
                return;
            }

            // ValueOrDefault yields false for a failed query, so any query that cannot be answered
            // counts as off.
            var isInternetKillEnabled = (await IsInternetKillEnabledAsync()).ValueOrDefault;
            var isKillSwitchEnabled = (await IsKillSwitchEnabledAsync()).ValueOrDefault;
            var isStrictKillSwitchEnabled = (await IsStrictKillSwitchEnabledAsync()).ValueOrDefault;

            switch (vpnState)
            {
                // Any state other than Disconnected or Connected, or a disconnect that fails its
                // guard, does nothing.
                case VpnState.Disconnected when isKillSwitchEnabled && !isPauseEnabled:
                    await EnableInternetKillAsync(currentProtocol);
                    break;
                case VpnState.Connected:
                {
                    // A connection made for AntivirusOnConnect keeps the block; in strict mode it
                    // is kept or re-enabled by the next branch.
                    if (isDoneWithIntent && isInternetKillEnabled && !isStrictKillSwitchEnabled && 
                        connectionReason != ConnectionReason.AntivirusOnConnect)
                    {
                        await DisableInternetKillAsync();
                    }

                    else if (isKillSwitchEnabled && isStrictKillSwitchEnabled)
                    {
                        await EnableInternetKillAsync(currentProtocol);
                    }
                   
                    break;
                }
            }
        }
        catch (Exception exception)
        {
            // Every exception is logged and reported through OnInternetKillToggleFailed instead of
            // being rethrown.
            _logger.Error(exception, $"Something went wrong while trying to toggle internet kill.");
            OnInternetKillToggleFailed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Acts only on reconnection; it raises OnKillSwitchChanged(true) when the switch reads as
    /// enabled, and a disabled switch or a failed query raises nothing.
    /// </summary>
    private async void VpnServiceAvailabilityChanged(ConnectionChangedArgs obj)
    {
        if (!obj.IsConnected)
        {
            return;
        }

        (await _vpnHubConnection.KillSwitchHub.Get<bool>(h => h.IsKillSwitchEnabled()))
            .OnSuccess(isEnabled =>
            {
                if (isEnabled)
                {
                    OnKillSwitchChanged?.Invoke(this, true);
                }
            });
    }
}
