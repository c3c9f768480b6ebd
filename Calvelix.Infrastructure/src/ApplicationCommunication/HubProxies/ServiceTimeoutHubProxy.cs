/*
 * Wraps another hub proxy so that a method invocation which times out raises the ServiceNotRunning
 * event before the timeout propagates. Both Invoke overloads go through a HandleTimeoutException
 * wrapper, which raises the event and rethrows. Subscriptions go straight to the inner proxy with
 * no timeout handling.
 */
namespace Calvelix.Infrastructure.ApplicationCommunication.HubProxies;

using System;
using global::System.Threading;
using global::System.Threading.Tasks;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.Domain;
using Calvelix.Domain.ServiceNotRunning;

public class ServiceTimeoutHubProxy : IHubProxy, IBackgroundService
{
    private readonly IServiceHubConnection _serviceHubConnection;
    private readonly IHubProxy _innerProxy;

    public ServiceTimeoutHubProxy(IServiceHubConnection serviceHubConnection, IHubProxy innerProxy)
    {
        _serviceHubConnection = serviceHubConnection;
        _innerProxy = innerProxy;
    }

    public event EventHandler<ServiceNotRunningEventArgs>? ServiceNotRunning;
    public event EventHandler<EventArgs>? ServiceRunning;

    public Task Invoke(string method, object?[] args, CancellationToken token)
    {
        return HandleTimeoutException(() => _innerProxy.Invoke(method, args, token), method);
    }

    public Task<T?> Invoke<T>(string method, object?[] args, CancellationToken token)
    {
        return HandleTimeoutException(() => _innerProxy.Invoke<T>(method, args, token), method);
    }

    /// <summary>
    /// Subscriptions are not wrapped, so a handler registered here never triggers
    /// ServiceNotRunning.
    /// </summary>
    public IDisposable Subscribe(string eventName, Func<Task> handler)
    {
        return _innerProxy.Subscribe(eventName, handler);
    }

    public IDisposable Subscribe<T1>(string eventName, Func<T1?, Task> handler)
    {
        return _innerProxy.Subscribe(eventName, handler);
    }

    public IDisposable Subscribe<T1, T2>(string eventName, Func<T1?, T2?, Task> handler)
    {
        return _innerProxy.Subscribe(eventName, handler);
    }

    /// <summary>
    /// Only TimeoutException is caught; any other failure, including cancellation, reaches the
    /// caller without raising ServiceNotRunning.
    /// </summary>
    private async Task<T?> HandleTimeoutException<T>(Func<Task<T?>> action, string method)
    {
        try
        {
            return await action();
        }
        catch (TimeoutException exception)
        {
            InvokeServiceNotRunning(exception, method);
            // A bare throw rethrows the original exception with its stack trace, so callers still
            // see the timeout after listeners have been notified.
            throw;
        }
    }

    private async Task HandleTimeoutException(Func<Task> action, string method)
    {
        try
        {
            await action();
        }
        catch (TimeoutException exception)
        {
            InvokeServiceNotRunning(exception, method);
            throw;
        }
    }

    private void InvokeServiceNotRunning(TimeoutException ex, string method)
    {
        // The connection state is read when the timeout is handled, so listeners get the state at
        // failure time along with the name of the invoked method.
        var eventArgs = new ServiceNotRunningEventArgs(_serviceHubConnection.ServiceConnectionState, ex, false, method);
        ServiceNotRunning?.Invoke(this, eventArgs);
    }
}
