/*
 * Rejects hub calls with ServiceUnavailableException when an availability checker says the named
 * service is down. Otherwise it forwards them to the wrapped proxy. The check runs on every call
 * before forwarding, so a rejected call never reaches the inner proxy. Subscriptions are forwarded
 * without any check.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Communication.Internal.Client.Common;
using Calvelix.Communication.Internal.Client.Exceptions;

namespace Calvelix.Communication.Internal.Client.SignalR.HubProxies;

public class ServiceCheckHubProxy : IHubProxy
{
    private readonly IHubProxy _innerHubProxy;
    private readonly string _serviceName;
    private readonly IServiceAvailabilityChecker _serviceAvailabilityChecker;

    public ServiceCheckHubProxy(
        IHubProxy innerHubProxy,
        IServiceAvailabilityChecker serviceAvailabilityChecker,
        string serviceName)
    {
        _innerHubProxy = innerHubProxy;
        _serviceAvailabilityChecker = serviceAvailabilityChecker;
        _serviceName = serviceName;
    }

    public async Task Invoke(string method, object?[]? args, CancellationToken token)
    {
        // The check is made again for each call. A service that comes back later is used without
        // recreating the proxy.
        if (IsServiceUnavailable())
            throw new ServiceUnavailableException(CreateExceptionMessage());

        await _innerHubProxy.Invoke(method, args, token);
    }

    public async Task<T> Invoke<T>(string method,
        object?[]? args, CancellationToken token)
    {
        if (IsServiceUnavailable())
            throw new ServiceUnavailableException(CreateExceptionMessage());
        
        return await _innerHubProxy.Invoke<T>(method, args, token);
    }

    /// <summary>
    /// No availability check here, so a handler can be registered while the service is down.
    /// </summary>
    public IDisposable Subscribe(string eventName, Func<Task> handler)
    {
        return _innerHubProxy.Subscribe(eventName, handler);
    }

    public IDisposable Subscribe<T1>(string eventName, Func<T1, Task> handler)
    {
        return _innerHubProxy.Subscribe(eventName,handler);
    }

    public IDisposable Subscribe<T1, T2>(string eventName, Func<T1, T2, Task> handler)
    {
        return _innerHubProxy.Subscribe(eventName, handler);
    }

    /// <summary>
    /// Example: service name "Billing" gives the message "Billing not available."
    /// </summary>
    private string CreateExceptionMessage()
    {
        return _serviceName + " not available.";
    }

    private bool IsServiceUnavailable()
    {
        // The same service name is used for the check and for the message, so the two always
        // agree.
        return !_serviceAvailabilityChecker.IsServiceAvailable(_serviceName);
    }
}
