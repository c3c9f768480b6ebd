/*
 * Wraps another proxy and logs each call and subscription before and after it is passed on, then
 * rethrows any exception unchanged. A failure is logged at a level chosen by its type.
 * Cancellation and service unavailability are warnings, and any other exception is an error with
 * its details. The logger is static, so every instance shares it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Communication.Internal.Client.Exceptions;
using Calvelix.Utilities.Logging;

namespace Calvelix.Communication.Internal.Client.SignalR.HubProxies;

public class LoggingHubProxy : IHubProxy
{
    /// <summary>
    /// The wrapping call is a project extension applied to the class logger and shared by all
    /// instances.
    /// </summary>
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger().WithRepeatedFilter();

    private readonly IHubProxy _innerHubProxy;

    public LoggingHubProxy(IHubProxy innerHubProxy)
    {
        _innerHubProxy = innerHubProxy;
    }

    public async Task Invoke(string method, object?[]? args, CancellationToken token)
    {
        try
        {
            // The success entry is written only after the inner call has completed, so a failed
            // call logs "Calling" followed by one failure entry.
            LogCallingMethod(method);
            await _innerHubProxy.Invoke(method, args, token);
            LogSuccessfullyCalledMethod(method);
        }
        catch (OperationCanceledException)
        {
            LogRequestCancelled(method);
            // A bare throw keeps the original stack trace for callers.
            throw;
        }
        catch (ServiceUnavailableException e)
        {
            LogServiceUnavailable(e, method);
            throw;
        }
        catch (Exception e)
        {
            LogFailedToCallMethod(e, method);
            throw;
        }
    }

    /// <summary>
    /// Same logging sequence and catch order as the method without a result. The inner result is
    /// returned as it is.
    /// </summary>
    public async Task<T> Invoke<T>(string method, object?[]? args, CancellationToken token)
    {
        try
        {
            LogCallingMethod(method);

            var response = await _innerHubProxy.Invoke<T>(method, args, token);

            LogSuccessfullyCalledMethod(method);

            return response;
        }
        catch (OperationCanceledException)
        {
            LogRequestCancelled(method);
            throw;
        }
        catch (ServiceUnavailableException e)
        {
            LogServiceUnavailable(e, method);
            throw;
        }
        catch (Exception e)
        {
            LogFailedToCallMethod(e, method);
            throw;
        }
    }

    public IDisposable Subscribe(string eventName, Func<Task> handler)
    {
        // Subscribing is synchronous and has no token, so every failure is logged as an error.
        try
        {
            LogSubscribingToEvent(eventName);
            var subscription = _innerHubProxy.Subscribe(eventName, handler);

            LogSuccessfullySubscribedToEvent(eventName);

            return subscription;
        }
        catch (Exception e)
        {
            LogFailedToSubscribeToEvent(e, eventName);
            throw;
        }
    }

    public IDisposable Subscribe<T1>(string eventName, Func<T1, Task> handler)
    {
        try
        {
            LogSubscribingToEvent(eventName);

            var subscription = _innerHubProxy.Subscribe<T1>(eventName, handler);

            LogSuccessfullySubscribedToEvent(eventName);

            return subscription;
        }
        catch (Exception e)
        {
            LogFailedToSubscribeToEvent(e, eventName);
            throw;
        }
    }

    public IDisposable Subscribe<T1, T2>(string eventName, Func<T1, T2, Task> handler)
    {
        try
        {
            LogSubscribingToEvent(eventName);

            var subscription = _innerHubProxy.Subscribe<T1, T2>(eventName, handler);

            LogSuccessfullySubscribedToEvent(eventName);

            return subscription;
        }
        catch (Exception e)
        {
            LogFailedToSubscribeToEvent(e, eventName);
            throw;
        }
    }

    private static void LogCallingMethod(string method)
    {
        // A null name is logged as "NULL", so a missing name never throws from the log line
        // itself.
        _logger.Info("Calling hub method: " + (method ?? "NULL"));
    }
    
    private static void LogRequestCancelled(string method)
    {
        _logger.Warn("Call to hub method " + (method ?? "NULL") + " was cancelled");
    }
    
    private static void LogServiceUnavailable(Exception exception, string method)
    {
        // The exception's own message comes first, for example "Billing not available. Failed to
        // call hub method: Get".
        _logger.Warn(exception.Message + " Failed to call hub method: " + (method ?? "NULL"));
    }

    private static void LogSuccessfullyCalledMethod(string method)
    {
        _logger.Info("Succesfully called hub method: " + (method ?? "NULL"));
    }

    private static void LogFailedToCallMethod(Exception exception, string method)
    {
        _logger.Error(exception, "Failed to call hub method: " + (method ?? "NULL"));
    }

    private static  void LogSubscribingToEvent(string eventName)
    {
        _logger.Info("Subscribing to event: " + (eventName ?? "NULL"));
    }

    private static  void LogSuccessfullySubscribedToEvent(string eventName)
    {
        _logger.Info("Succesfully subscribed to event: " + (eventName ?? "NULL"));
    }

    private static  void LogFailedToSubscribeToEvent(Exception exception, string eventName)
    {
        _logger.Error(exception, "Failed to subscribe to event: " + (eventName ?? "NULL"));
    }
}
