/*
 * Wraps another protocol strategy and ties the leak protector to the connection's lifecycle.
 * Protection is disabled before Connect and Reconnect, on Disconnect and on dispose. It is enabled
 * only when the inner protocol reports Connected, inside the state-callback wrapper that
 * WithCallbacks installs. If enabling fails, the error callback receives a
 * FailedToActivateLeakProtection error and the Connected event is not passed on. Two flags shared
 * between Disconnect and the state handler record whether Disconnected arrived without a requested
 * disconnect; in that case Disconnect does not disable protection.
 */
using FluentResults;
using NLog;
using Calvelix.Service.Features.LeakProtection.Callbacks;
using Calvelix.Service.Features.LeakProtection.Protectors;
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Common;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Exceptions;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Protocols;

public class OpenVpnLeakProtectionDecorator : IVpnProtocolStrategy
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly IVpnProtocolStrategy _protocol;
    private readonly ILeakProtector _leakProtector;
    private readonly IVpnConnectionContext _context;
    private readonly INetworkChecker _networkChecker;
    private readonly Location _location;
    /// <summary>
    /// Holds the caller's original callbacks, not the wrapped ones. It starts as
    /// ProtocolCallbacks.Empty so NotifyVpnErrorOccured has a target even before WithCallbacks
    /// runs.
    /// </summary>
    private ProtocolCallbacks _callbacks;
    /// <summary>
    /// Set by Disconnect and cleared by Connect and Reconnect. The state handler reads it to tell a
    /// requested disconnect from a drop.
    /// </summary>
    private bool _disconnectWasRequested = false;
    /// <summary>
    /// Set by the state handler when Disconnected arrives with no disconnect requested. While it is
    /// true, Disconnect skips disabling protection.
    /// </summary>
    private bool _disconnectedUnexpectedly = false;

    public OpenVpnLeakProtectionDecorator(IVpnProtocolStrategy protocol, ILeakProtector leakProtector, IVpnConnectionContext context, INetworkChecker networkChecker, Location location)
    {
        _protocol = protocol;
        _leakProtector = leakProtector;
        _context = context;
        _networkChecker = networkChecker;
        _location = location;
        _callbacks = ProtocolCallbacks.Empty;
    }

    private Guid ConnectionId => _context.ConnectionId;

    public VpnProtocol Protocol => _protocol.Protocol;

    public void WithCallbacks(ProtocolCallbacks callbacks)
    {
        _callbacks = callbacks;
        // The lambda captures the caller's original state callback and passes it as next, so
        // OnVpnStateChanged can forward events after its own work.
        _protocol.WithCallbacks(callbacks with
        {
            StateChangedCallback = (stateChanged) => OnVpnStateChanged(stateChanged, callbacks.StateChangedCallback)
        });
    }

    public Task Initialize()
    {
        return _protocol.Initialize();
    }

    public async Task Connect()
    {
        // Both flags are cleared for each new attempt, so an unexpected drop in an earlier session
        // cannot make a later Disconnect skip disabling.
        _disconnectWasRequested = false;
        _disconnectedUnexpectedly = false;
        using (_context.ConnectionTransaction.StartChild("disable-leak-protect-stage"))
        {
            LogStartedDisablingLeakProtection("connect");

            // Disables Calvelix leak protection if it is enabled
            await _leakProtector.DisableCalvelixLeakProtection();
            LogFinishedDisablingLeakProtection("connect");
        }

        await _protocol.Connect();
    }

    public async Task Disconnect()
    {
        // Set before the inner Disconnect runs, so a Disconnected state raised during it is not
        // counted as unexpected.
        _disconnectWasRequested = true;
        // After an unexpected drop this block is skipped and the flag stays true until the next
        // Connect or Reconnect.
        if (!_disconnectedUnexpectedly)
        {
            using (_context.DisconnectionTransaction.StartChild("disable-leak-protect-stage"))
            {
                LogStartedDisablingLeakProtection("disconnect");
                await _leakProtector.DisableCalvelixLeakProtection();
                LogFinishedDisablingLeakProtection("disconnect");
            }

            _disconnectedUnexpectedly = false;
        }

        await _protocol.Disconnect();
    }

    public async ValueTask DisposeAsync()
    {
        // Dispose disables protection whatever the flags hold, then disposes the inner protocol.
        LogStartedDisablingLeakProtection("dispose");
        await _leakProtector.DisableCalvelixLeakProtection();
        LogFinishedDisablingLeakProtection("dispose");
        await _protocol.DisposeAsync();
    }

    public async Task Reconnect()
    {
        // Same flag reset as Connect, but here disabling is not timed under a transaction child.
        _disconnectWasRequested = false;
        _disconnectedUnexpectedly = false;
        LogStartedDisablingLeakProtection("reconnect");

        // Disables Calvelix leak protection if it is enabled
        await _leakProtector.DisableCalvelixLeakProtection();
        LogFinishedDisablingLeakProtection("reconnect");

        await _protocol.Reconnect();
    }

    /// <summary>
    /// After the DHCP and WFP protection stages are applied, the network checker runs with the
    /// matching stage and the connection token.
    /// </summary>
    private LeakProtectorCallbacks LeakProtectorCallbacks()
    {
        return new LeakProtectorCallbacks
        {
            AfterDhcpProtectionAppliedCallback = AfterDhcpProtectionApplied,
            AfterWfpProtectionAppliedCallback = AfterWfpProtectionApplied,
        };
    }

    private async Task AfterDhcpProtectionApplied()
    {
        await _networkChecker.CheckNetwork(ConnectionId, NetworkCheckStage.DhcpLeakProtectionEnabled, _context.ConnectionToken);
    }

    private async Task AfterWfpProtectionApplied()
    {
        await _networkChecker.CheckNetwork(ConnectionId, NetworkCheckStage.WfpLeakProtectionEnabled, _context.ConnectionToken);
    }

    private async Task OnVpnStateChanged(VpnStateChanged stateChanged, ProtocolCallback<VpnStateChanged> next)
    {
        // Protection is enabled before Connected is forwarded, so the caller sees Connected only
        // once protection is on.
        if (stateChanged.State == ProtocolVpnState.Connected)
        {
            Result result = await TryEnableLeakProtection();

            // If leak protection activation failed, skip current state change event
            if (result.IsFailed)
            {
                // Returning without calling next swallows the Connected event. The caller has
                // already been told through the error callback.
                return;
            }
        }

        if (stateChanged.State == ProtocolVpnState.Disconnected)
        {
            if (!_disconnectWasRequested)
            {
                // The Disconnected event is still forwarded below.
                _disconnectedUnexpectedly = true;
            }
        }

        await next(stateChanged);
    }

    /// <summary>
    /// Returns Ok on success. Cancellation is rethrown so that a cancelled connection token is not
    /// reported as a protection failure. Any other exception goes to the error callback and comes
    /// back wrapped in a failed Result.
    /// </summary>
    private async Task<Result> TryEnableLeakProtection()
    {
        try
        {
            using (_context.ConnectionTransaction.StartChild("enable-leak-protect-stage"))
            {
                LogStartedEnablingLeakProtection("connect");
                // The location IP is passed twice, with the protocol the connection uses.
                await _leakProtector.EnableCalvelixLeakProtection(Protocol, _location.IpAddress, _location.IpAddress, LeakProtectorCallbacks(), _context.ConnectionToken);
                LogFinishedEnablingLeakProtection("connect");
                return Result.Ok();
            }
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex)
        {
            await NotifyVpnErrorOccured(ex);
            return Result.Fail(new ExceptionalError(ex));
        }
    }

    /// <summary>
    /// Uses the callbacks stored by WithCallbacks and carries the exception message as the error
    /// text.
    /// </summary>
    private async Task NotifyVpnErrorOccured(Exception ex)
    {
        var vpnError = new VpnProtocolErrorOccured
        {
            ErrorCode = VpnErrorCode.FailedToActivateLeakProtection,
            ErrorMessage = ex.Message,
            Protocol = Protocol,
        };

        await _callbacks.ErrorOccuredCallback(vpnError);
    }

    private void LogStartedDisablingLeakProtection(string reason)
    {
        _logger.Info($"Started disabling leak protection on {reason}. ConnectionId: {ConnectionId}");
    }

    private void LogFinishedDisablingLeakProtection(string reason)
    {
        _logger.Info($"Finished disabling leak protection on {reason}. ConnectionId: {ConnectionId}");
    }

    private void LogStartedEnablingLeakProtection(string connect)
    {
        _logger.Info($"Started enabling leak protection on {connect}. ConnectionId: {ConnectionId}");
    }

    private void LogFinishedEnablingLeakProtection(string reason)
    {
        _logger.Info($"Finished enabling leak protection on {reason}. ConnectionId: {ConnectionId}");
    }
}
