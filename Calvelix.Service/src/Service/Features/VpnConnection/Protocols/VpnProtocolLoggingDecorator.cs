/*
 * Wraps a VPN protocol strategy to log the start, end or failure of each lifecycle call. It also
 * logs every error the inner protocol reports before passing it on. Lifecycle calls go through
 * DoActionWithLogging, which logs, awaits and rethrows, so exceptions still reach the caller
 * unchanged. Each message includes the protocol and the connection id from the shared context.
 */
using NLog;

using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.Protocols;

public class VpnProtocolLoggingDecorator : IVpnProtocolStrategy
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    
    private readonly IVpnProtocolStrategy _protocol;
    private readonly IVpnConnectionContext _context;

    public VpnProtocolLoggingDecorator(IVpnProtocolStrategy protocol, IVpnConnectionContext context)
    {
        _protocol = protocol;
        _context = context;
    }

    private Guid ConnectionId => _context.ConnectionId;

    public VpnProtocol Protocol => _protocol.Protocol;

    public void WithCallbacks(ProtocolCallbacks callbacks)
    {
        // Only the error callback is replaced; the original is captured and called after logging,
        // so the caller still receives every error.
        _protocol.WithCallbacks(callbacks with {
            ErrorOccuredCallback = errorOccured => OnErrorOccured(errorOccured, callbacks.ErrorOccuredCallback)
        });
    }

    public async Task Initialize()
    {
        await DoActionWithLogging(_protocol.Initialize, "initializing");
    }

    public async Task Connect()
    {
        await DoActionWithLogging(_protocol.Connect, "connecting");
    }

    public async Task Disconnect()
    {
        await DoActionWithLogging(_protocol.Disconnect, "disconnecting");
    }

    public async ValueTask DisposeAsync()
    {
        // DisposeAsync returns a ValueTask, so it is wrapped in an async lambda to fit the
        // Func<Task> parameter.
        await DoActionWithLogging(async () =>
        {
            await _protocol.DisposeAsync();
        }, "disposing");
    }

    public async Task Reconnect()
    {
        await DoActionWithLogging(_protocol.Reconnect, "reconnecting");
    }

    /// <summary>
    /// Logged at Error level, unlike the Info-level lifecycle messages, and awaited in sequence
    /// before the caller's callback.
    /// </summary>
    private async Task OnErrorOccured(VpnProtocolErrorOccured errorOccured, ProtocolCallback<VpnProtocolErrorOccured> next)
    {
        _logger.Error($"Failed attempting to connect to protocol: {errorOccured.Protocol}. "
            + $"Error code: {errorOccured.ErrorCode} "
            + $"Error message: {errorOccured.ErrorMessage}"
            + $"ConnectionId: {ConnectionId}");

        await next(errorOccured);
    }

    private void LogActionStarted(string actionName)
    {
        _logger.Info($"Started {actionName} protocol {Protocol}. ConnectionId: {ConnectionId}");
    }

    private void LogActionFinished(string actionName)
    {
        _logger.Info($"Finished {actionName} protocol {Protocol}. ConnectionId: {ConnectionId}");
    }

    /// <summary>
    /// Failures are logged at Info level without the exception itself, which DoActionWithLogging
    /// rethrows to the caller.
    /// </summary>
    private void LogActionFailed(string actionName)
    {
        _logger.Info($"Failed {actionName} protocol {Protocol}. ConnectionId: {ConnectionId}");
    }

    private async Task DoActionWithLogging(Func<Task> action, string actionName)
    {
        try
        {
            LogActionStarted(actionName);
            await action();
            LogActionFinished(actionName);
        }
        catch
        {
            LogActionFailed(actionName);
            // A bare throw keeps the original stack trace.
            throw;
        }
    }
}
