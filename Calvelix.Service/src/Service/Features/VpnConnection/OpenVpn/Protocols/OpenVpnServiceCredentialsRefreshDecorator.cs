/*
 * Wraps a protocol strategy and intercepts only its error callback. When an error carries
 * RejectedServiceCredentials and the credentials provider reports a successful refresh, the
 * decorator sets a reconnect intent on the context and reconnects the inner protocol instead of
 * passing the error on. Any other error, or a failed refresh, is forwarded unchanged to the
 * caller's error callback, while every other member delegates directly to the wrapped protocol.
 */
using System;
using System.Threading.Tasks;
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Providers;
using Calvelix.Service.Features.VpnConnection.Protocols;
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.OpenVpn.Protocols;

public class OpenVpnServiceCredentialsRefreshDecorator(
        IVpnProtocolStrategy protocol,
        IServiceCredentialsProvider serviceCredentials,
        IVpnConnectionContext context) : IVpnProtocolStrategy
{
    private readonly IVpnProtocolStrategy _protocol = protocol;
    private readonly IServiceCredentialsProvider _serviceCredentialsProvider = serviceCredentials;
    private readonly IVpnConnectionContext _context = context;

    public void WithCallbacks(ProtocolCallbacks callbacks)
    {
        // Only the error callback is replaced; the inner protocol gets all other callbacks exactly
        // as passed.
        _protocol.WithCallbacks(callbacks with
        {
            ErrorOccuredCallback = a => OnErrorOccured(a, callbacks.ErrorOccuredCallback)
        });
    }

    public VpnProtocol Protocol => _protocol.Protocol;
    public Task Connect() => _protocol.Connect();
    public Task Disconnect() => _protocol.Disconnect();
    public async ValueTask DisposeAsync() => await _protocol.DisposeAsync();
    public Task Initialize() => _protocol.Initialize();
    public Task Reconnect() => _protocol.Reconnect();

    private async Task OnErrorOccured(VpnProtocolErrorOccured errorOccured, ProtocolCallback<VpnProtocolErrorOccured> furtherCallback)
    {
        var shouldReconnect = await ShouldReconnectWithNewCredentials(errorOccured);

        if (shouldReconnect)
        {
            // The intent is recorded before reconnecting so the context reflects why the inner
            // protocol is reconnecting.
            _context.SetConnectionChangeIntent(ConnectionChangeIntent.ReconnectToRecentOnAuthorizationError);
            await _protocol.Reconnect();
        }
        else
        {
            // The error reaches the caller only when no credential-driven reconnect was made.
            await furtherCallback(errorOccured);
        }
    }

    private async Task<bool> ShouldReconnectWithNewCredentials(VpnProtocolErrorOccured error)
    {
        // The && short-circuits, so the provider is asked to refresh only for
        // RejectedServiceCredentials; every other code returns false without a refresh call.
        return error.ErrorCode == VpnConnectionErrorCode.RejectedServiceCredentials &&
               await _serviceCredentialsProvider.TryRefreshServiceCredentials();
    }
}
