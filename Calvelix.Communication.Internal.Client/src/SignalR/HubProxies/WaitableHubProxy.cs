/*
 * Holds hub method calls until the connection reports it is connected, then forwards them to the
 * wrapped proxy. Subscriptions are forwarded at once. A ConnectionChanged handler keeps a flag and
 * a manual-reset event in step. A call that finds the flag false waits on the event up to the
 * timeout, whatever the connection's state, and throws TimeoutException if the event stays unset.
 * Dispose unhooks the handler before it disposes the wait handle.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.EventArguments;
using Calvelix.Utilities;

namespace Calvelix.Communication.Internal.Client.SignalR.HubProxies;

public class WaitableHubProxy : IHubProxy, IDisposable
{
    private readonly IHubProxy _innerProxy;
    /// <summary>
    /// Starts unset, so calls before the first connected notification block until a notification
    /// arrives or the wait times out.
    /// </summary>
    private readonly ManualResetEventSlim _availabilityEvent = new(false);
    private readonly IServiceHubConnection _hubConnection;
    private readonly TimeSpan _waitTimeout;
    /// <summary>
    /// Written from the event handler and read by callers without a lock. The event is the wait
    /// mechanism, and this flag only skips the wait.
    /// </summary>
    private bool _isAvailable;

    public WaitableHubProxy(
        IHubProxy innerProxy,
        IServiceHubConnection hubConnection)
        : this(innerProxy, hubConnection, TimeSpan.FromSeconds(5))
    {
    }

    public WaitableHubProxy(
        IHubProxy innerProxy,
        IServiceHubConnection hubConnection,
        TimeSpan waitTimeout)
    {
        _innerProxy = innerProxy;
        _waitTimeout = waitTimeout;
        _hubConnection = hubConnection;
        // The connection holds this handler until Dispose, so each instance must be disposed.
        hubConnection.ConnectionChanged += OnConnectionChanged;
    }

    public void Dispose()
    {
        // Unhooking first stops a late notification from touching the event after it is disposed.
        _hubConnection.ConnectionChanged -= OnConnectionChanged;
        _availabilityEvent.Dispose();
    }

    public Task Invoke(string method, object?[]? args, CancellationToken token)
    {
        return WhenAvailable(() => _innerProxy.Invoke(method, args, token), token);
    }

    public Task<T> Invoke<T>(string method, object?[]? args, CancellationToken token)
    {
        return WhenAvailable(() => _innerProxy.Invoke<T>(method, args, token), token);
    }

    public IDisposable Subscribe(string eventName, Func<Task> handler)
    {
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

    private async Task<T> WhenAvailable<T>(Func<Task<T>> action, CancellationToken token)
    {
        // On timeout nothing is sent, because the action runs only after the wait succeeds.
        if (!await WaitUntilAvailable(token))
            throw TimeoutException();

        return await action.Invoke();
    }

    private async Task WhenAvailable(Func<Task> action, CancellationToken token)
    {
        if (!await WaitUntilAvailable(token))
            throw TimeoutException();

        await action.Invoke();
    }

    private async Task<bool> WaitUntilAvailable(CancellationToken token)
    {
        // Unlike a check of the connection's own state, this always waits while not connected.
        // With the default timeout, a call made while disconnected takes about 5000 ms to fail.
        return _isAvailable ||
               await _availabilityEvent.WaitAsync(token, (int)_waitTimeout.TotalMilliseconds);
    }

    private void OnConnectionChanged(ConnectionChangedArgs arg)
    {
        // A disconnect resets the event, so later calls wait again until the next connected
        // notification.
        _isAvailable = arg.IsConnected;

        if (_isAvailable)
            _availabilityEvent.Set();
        else
            _availabilityEvent.Reset();
    }

    private static TimeoutException TimeoutException()
    {
        return new TimeoutException("Hub method call timed out");
    }
}
