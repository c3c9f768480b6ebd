/*
 * Wraps another IHubProxy and forwards each call to it unchanged, writing NLog entries around
 * invocations and subscriptions. Each Invoke overload logs "Sending" before it delegates and
 * "Processed" once the awaited inner call completes. On any exception it logs an error and
 * rethrows the same exception. Subscribe follows the same before, after and error pattern. The
 * indexer and JsonSerializer pass straight through with no logging.
 */
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Hubs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Communication.SignalR.HubProxies
{
    /// <summary>
    /// Represents proxy for <cref>HubProxy</cref> that logs invocations.
    /// </summary>
    public class LoggingHubProxy : IHubProxy
    {
        /// <summary>
        /// One static logger is shared by all instances, so entries from every wrapped proxy go to
        /// the same logger name.
        /// </summary>
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly IHubProxy hubProxy;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingHubProxy"/> class.
        /// </summary>
        /// <param name="innerHubProxy">Actual <cref>HubProxy</cref> that does the work.</param>
        public LoggingHubProxy(IHubProxy innerHubProxy)
        {
            // No null check is made, so a null inner proxy only fails when a member is first used.
            this.hubProxy = innerHubProxy;
        }

        /// <inheritdoc />
        public JToken this[string name]
        {
            // State access through the indexer is forwarded without logging.
            get => hubProxy[name];
            set => hubProxy[name] = value;
        }

        /// <inheritdoc />
        public JsonSerializer JsonSerializer => hubProxy.JsonSerializer;

        /// <inheritdoc />
        public async Task Invoke(string method, params object[] args)
        {
            try
            {
                // Logging before delegating leaves a "Sending" entry even when the call never
                // completes. A "Sending" entry with no matching "Processed" or error entry points
                // to a call that is still pending.
                LogInvokeLocal(method);
                // ConfigureAwait(false) lets the continuation run off the captured context, so the
                // "Processed" entry may be written on a thread-pool thread.
                await hubProxy.Invoke(method, args).ConfigureAwait(false);
                LogInvokeRemote(method);
            }
            catch (Exception exception)
            {
                LogInvokeError(exception, method);
                // A bare throw keeps the original stack trace, so callers see exactly the
                // exception the inner proxy raised.
                throw;
            }
        }

        /// <inheritdoc />
        public async Task<T> Invoke<T>(string method, params object[] args)
        {
            try
            {
                LogInvokeLocal(method);
                // The typed result is returned unchanged, and only the method name is logged,
                // never the arguments or the result.
                var result = await hubProxy.Invoke<T>(method, args).ConfigureAwait(false);
                LogInvokeRemote(method);
                return result;
            }
            catch (Exception exception)
            {
                LogInvokeError(exception, method);
                throw;
            }
        }

        /// <inheritdoc />
        public async Task Invoke<T>(string method, Action<T> onProgress, params object[] args)
        {
            try
            {
                LogInvokeLocal(method);
                // The onProgress callback is handed through as is, so progress notifications
                // themselves are not logged.
                await hubProxy.Invoke(method, onProgress, args).ConfigureAwait(false);
                LogInvokeRemote(method);
            }
            catch (Exception exception)
            {
                LogInvokeError(exception, method);
                throw;
            }
        }

        /// <inheritdoc />
        public async Task<TResult> Invoke<TResult, TProgress>(string method, Action<TProgress> onProgress, params object[] args)
        {
            try
            {
                LogInvokeLocal(method);
                var result = await hubProxy.Invoke<TResult, TProgress>(method, onProgress, args).ConfigureAwait(false);
                LogInvokeRemote(method);
                return result;
            }
            catch (Exception exception)
            {
                LogInvokeError(exception, method);
                throw;
            }
        }

        /// <inheritdoc />
        public Subscription Subscribe(string eventName)
        {
            try
            {
                LogSubscribeLocal(eventName);
                // The inner Subscribe runs synchronously, so "Subscribed" is written as soon as it
                // returns its Subscription.
                var result = hubProxy.Subscribe(eventName);
                LogSubscribeRemote(eventName);
                return result;
            }
            catch (Exception exception)
            {
                LogSubscribeError(exception, eventName);
                throw;
            }
        }

        private static void LogInvokeLocal(string method)
        {
            // A null method name is logged as an empty name rather than causing an error.
            Logger.Info("Sending " + (method ?? string.Empty));
        }

        private static void LogInvokeRemote(string method)
        {
            Logger.Info("Processed " + (method ?? string.Empty));
        }

        private static void LogInvokeError(Exception exception, string method)
        {
            Logger.Error(exception, "Error while invoking " + (method ?? string.Empty));
        }

        private static void LogSubscribeLocal(string eventName)
        {
            Logger.Info("Subscribing " + (eventName ?? string.Empty));
        }

        private static void LogSubscribeRemote(string eventName)
        {
            Logger.Info("Subscribed " + (eventName ?? string.Empty));
        }

        private static void LogSubscribeError(Exception exception, string eventName)
        {
            Logger.Error(exception, "Error while subscribing " + (eventName ?? string.Empty));
        }
    }
}
