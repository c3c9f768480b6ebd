/*
 * Wraps a hub proxy so that method calls are forwarded only once the VPN service hub connection
 * reports itself connected. ConnectionChanged sets or resets a shared wait handle, and each Invoke
 * waits on it for up to 75000 ms. A timeout or a ServiceNotRunning domain exception is logged,
 * reported to App Center once per instance and announced through ServiceNotRunning. Other
 * exceptions are only logged, so no failure reaches the caller. Subscriptions pass straight
 * through.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.EventArguments;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.Domain;
using Calvelix.Domain.Errors;
using Calvelix.Domain.ServiceNotRunning;
using Calvelix.Infrastructure.ApplicationCommunication.Events;
using Calvelix.Utilities;
using Microsoft.AppCenter.Crashes;
using NLog;

namespace Calvelix.Infrastructure.ApplicationCommunication.HubProxies;

public class VpnTolerantHubProxy : IHubProxy, IBackgroundService, IDisposable
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IHubProxy _innerProxy;
    private readonly IServiceHubConnection _vpnHubConnection;
    /// <summary>
    /// Starts unset, so calls made before the first connected notification wait until it arrives or
    /// the wait times out.
    /// </summary>
    private readonly ManualResetEventSlim _availabilityEvent = new ManualResetEventSlim(false);
    /// <summary>
    /// Shared by both Invoke overloads, so only the first ServiceNotRunning failure of this
    /// instance goes to App Center; later ones are still logged and raise the event.
    /// </summary>
    private bool _isFirstOccurrence = true;

    public VpnTolerantHubProxy(IHubProxy innerProxy, IServiceHubConnection vpnHubConnection)
    {
        _innerProxy = innerProxy;
        _vpnHubConnection = vpnHubConnection;
        _vpnHubConnection.ConnectionChanged += OnVpnServiceAvailabilityChanged;
    }

    public event EventHandler<ServiceNotRunningEventArgs>? ServiceNotRunning;
    public event EventHandler<EventArgs>? ServiceRunning;

    public async Task Invoke(string method, object?[] args, CancellationToken token)
    {
        try
        {
            if (await WaitUntilAvailable())
            {
                await _innerProxy.Invoke(method, args, token);
                return;
            }

            // Throws a ServiceNotRunning DomainException that the catch below handles, so a
            // timeout is treated like the service reporting not running.
            LogMethodCallTimedOut(method);
        }
        catch (DomainException e) when (e.DomainType == DomainExceptionTypes.ServiceNotRunning)
        {
            _logger.Error(e, "Exception on method: " + method);

            if (_isFirstOccurrence)
            {
                LogAppCenterServiceNotRunning(e, method);

                _isFirstOccurrence = false;
            }

            // invoke with default vpn service state
            ServiceNotRunning?.Invoke(this, new ServiceNotRunningEventArgs(_vpnHubConnection.ServiceConnectionState));
        }
        catch (Exception e)
        {
            // Any other failure is logged and swallowed, without raising ServiceNotRunning.
            _logger.Error(e, "Exception on method: " + method);
        }
    }

    public async Task<T> Invoke<T>(string method, object?[] args, CancellationToken token)
    {
        try
        {
            if (await WaitUntilAvailable())
            {
                return await _innerProxy.Invoke<T>(method, args, token);
            }

            LogMethodCallTimedOut(method);
        }
        catch (DomainException e) when (e.DomainType == DomainExceptionTypes.ServiceNotRunning)
        {
            _logger.Error(e, "Exception on method: " + method);

            if (_isFirstOccurrence)
            {
                LogAppCenterServiceNotRunning(e, method);

                _isFirstOccurrence = false;
            }

            // invoke with default vpn service state
            ServiceNotRunning?.Invoke(this, new ServiceNotRunningEventArgs(_vpnHubConnection.ServiceConnectionState));
        }
        catch (Exception e)
        {
            _logger.Error(e, "Exception on method: " + method);
        }

        // Reached on every failure path, so callers get default(T), such as null or 0, instead of
        // an exception.
        return default!;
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

    /// <summary>
    /// Also disposes the hub connection it was given; a connection that is only async-disposable is
    /// disposed without awaiting.
    /// </summary>
    public void Dispose()
    {
        _availabilityEvent.Dispose();
        if (_vpnHubConnection is IDisposable disposable)
        {
            disposable.Dispose();
        }
        else
        {
            _vpnHubConnection?.DisposeAsync().AsTask();
        }
    }

    private async Task<bool> WaitUntilAvailable()
    {
        return await _availabilityEvent.WaitAsync(75000);
    }

    /// <summary>
    /// Connected releases current and future waiters; disconnected makes later calls wait again.
    /// </summary>
    private void OnVpnServiceAvailabilityChanged(ConnectionChangedArgs connectionChanged)
    {
        if (connectionChanged.IsConnected)
        {
            _availabilityEvent.Set();
        }
        else
        {
            _availabilityEvent.Reset();
        }
    }

    /// <summary>
    /// Also throws, which is how a timed-out wait enters the ServiceNotRunning handling in Invoke;
    /// a missing name is logged as NULL.
    /// </summary>
    private static void LogMethodCallTimedOut(string? method)
    {
        _logger.Info("Hub method call timed out: " + (method ?? "NULL"));
        throw new DomainException(DomainExceptionTypes.ServiceNotRunning);
    }

    /// <summary>
    /// Attaches the method name as a property of the reported error.
    /// </summary>
    private static void LogAppCenterServiceNotRunning(Exception e, string method)
    {
        Crashes.TrackError(e, new Dictionary<string, string>
        {
            ["Method"] = method
        });
    }
}
