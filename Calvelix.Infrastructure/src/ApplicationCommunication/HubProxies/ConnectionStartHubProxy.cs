/*
 * Wraps a hub proxy so that every method invocation first makes sure a connection to the VPN hub
 * is being started. If the connector reports no connection, StartConnection is launched without
 * being awaited, and the call goes straight on to the inner proxy in whatever state the connection
 * is in. Subscriptions pass through unchanged and never trigger a connection attempt.
 */
using NLog;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.Infrastructure.ApplicationCommunication.Managers;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.ApplicationCommunication.HubProxies;

public class ConnectionStartHubProxy : IHubProxy
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    
    private readonly IHubProxy _innerProxy;
    private readonly IVpnHubConnector _vpnHubConnector;
    
    public ConnectionStartHubProxy(IHubProxy innerProxy, IVpnHubConnector vpnHubConnector)
    {
        _innerProxy = innerProxy;
        _vpnHubConnector = vpnHubConnector;
    }

    public async Task Invoke(string method, object?[] args, CancellationToken token)
    {
        StartConnectingIfNeeded();

        await _innerProxy.Invoke(method, args, token);
    }
    
    public async Task<T?> Invoke<T>(string method, object?[] args, CancellationToken token)
    {
        StartConnectingIfNeeded();

        return await _innerProxy.Invoke<T>(method, args, token);
    }

    /// <summary>
    /// Subscribing does not start a connection; only the Invoke methods do.
    /// </summary>
    public IDisposable Subscribe(string eventName, Func<Task> handler)
    {
        return _innerProxy.Subscribe(eventName, handler);
    }

    public IDisposable Subscribe<T1>(string eventName, Func<T1, Task> handler)
    {
        return _innerProxy.Subscribe(eventName, handler);
    }

    public IDisposable Subscribe<T1,T2>(string eventName, Func<T1, T2, Task> handler)
    {
        return _innerProxy.Subscribe(eventName, handler);
    }
    
    private void StartConnectingIfNeeded()
    {
        if (_vpnHubConnector.IsConnected())
        {
            return;
        }

        _logger.Info("Starting connection to hub");

        // The task is not awaited, so the invoke does not wait for the connection, and quick calls
        // made while disconnected can each call StartConnection.
        _vpnHubConnector.StartConnection().Forget();
    }
}
