using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using NLog;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.EventArguments;
using Calvelix.Utilities;

namespace Calvelix.Communication.Internal.Client.SignalR.HubProxies;

/// <summary>
/// Wraps another hub proxy so that method calls wait briefly for the connection instead of failing,
/// and so that call errors are logged rather than thrown. Subscriptions go straight to the inner
/// proxy.
/// </summary>
public class TolerantHubProxy : IHubProxy, IDisposable
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IHubProxy _innerProxy;
    /// <summary>
    /// Starts unsignaled, but the flag below starts true, so calls made before the first connection
    /// change pass without waiting.
    /// </summary>
    private readonly ManualResetEventSlim _availabilityEvent = new(false);

    private readonly IServiceHubConnection _antivirusConnection;

    /// <summary>
    /// Written by the connection-change handler and read by invoking threads, hence volatile.
    /// </summary>
    private volatile bool _isAvailable = true;

    public TolerantHubProxy(IHubProxy innerProxy, IServiceHubConnection antivirusConnection)
    {
        _innerProxy = innerProxy;
        _antivirusConnection = antivirusConnection;
        // The handler stays attached to the connection until Dispose detaches it.
        antivirusConnection.ConnectionChanged += OnConnectionChanged;
    }

    public async Task Invoke(string method, object?[]? args, CancellationToken token)
    {
        try
        {
            if (await WaitUntilAvailable())
            {
                // An OperationCanceledException from the token is also caught below, so the caller
                // never sees cancellation as a fault.
                await _innerProxy.Invoke(method, args, token);
            }
            else
            {
                LogMethodCallTimedOut(method);
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Exception on method: " + method);
        }
    }

    public async Task<T> Invoke<T>(string method, object?[]? args, CancellationToken token)
    {
        try
        {
            if (await WaitUntilAvailable())
            {
                return await _innerProxy.Invoke<T>(method, args, token);
            }

            // Reached only when the wait returned false.
            LogMethodCallTimedOut(method);
        }
        catch (Exception ex)
        {
            _logger.Error(ex, "Exception on method: " + method);
        }

        // Both timeout and exception end here, so callers get default(T): null for reference
        // types, 0 for an int result.
        return default;
    }

    public IDisposable Subscribe(string eventName, Func<Task> handler)
    {
        // No availability wait is applied to subscriptions.
        return _innerProxy.Subscribe(eventName, handler);
    }

    public IDisposable Subscribe<T1>(string eventName, Func<T1, Task> handler)
    {
        return _innerProxy.Subscribe(eventName, handler);
    }

    public IDisposable Subscribe<T1, T2>(string eventName, Func<T1, T2, Task> handler)
    {
        return _innerProxy.Subscribe(eventName, handler);
    }

    private async Task<bool> WaitUntilAvailable()
    {
        // The flag short-circuits the wait when connected. Otherwise the caller awaits the event,
        // bounded by the 5000 argument, and a false result means a timeout.
        return _isAvailable || await _availabilityEvent.WaitAsync(5000);
    }

    private void OnConnectionChanged(ConnectionChangedArgs connectionChanged)
    {
        if (connectionChanged.IsConnected)
        {
            // Set releases callers already waiting in WaitUntilAvailable.
            _availabilityEvent.Set();
            _isAvailable = true;
        }
        else
        {
            _isAvailable = false;
            // Unsignaled again, so later calls block until the next connect.
            _availabilityEvent.Reset();
        }
    }

    private static void LogMethodCallTimedOut(string method)
    {
        // A null method name is logged as NULL.
        _logger.Info("Hub method call timed out: " + (method ?? "NULL"));
    }

    /// <summary>
    /// The connection handler is detached and the event released here; the inner proxy is not disposed.
    /// </summary>
    public void Dispose()
    {
        _antivirusConnection.ConnectionChanged -= OnConnectionChanged;
        _availabilityEvent.Dispose();
    }
}
