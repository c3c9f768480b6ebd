/*
 * Wraps an IHubProxy and writes an info line before and after each hub method call and event
 * subscription. When one fails, it writes an error line with the exception instead. Every member
 * forwards to the inner proxy unchanged, and exceptions are rethrown after logging, so callers see
 * the same results and failures as without the wrapper. The indexer and JsonSerializer pass
 * straight through without logging.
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
    public class LoggingHubProxy : IHubProxy
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        private readonly IHubProxy _innerHubProxy;

        public LoggingHubProxy(IHubProxy innerHubProxy)
        {
            _innerHubProxy = innerHubProxy;
        }

        public JToken this[string name]
        {
            get => _innerHubProxy[name];
            set => _innerHubProxy[name] = value;
        }

        public JsonSerializer JsonSerializer => _innerHubProxy.JsonSerializer;

        public async Task Invoke(string method, params object[] args)
        {
            // The first log call is inside the try, so an exception thrown while logging is also
            // logged as a failed call and rethrown.
            try
            {
                LogCallingMethod(method);
                // If the inner call fails, no success line is written, only the error line from
                // the catch.
                await _innerHubProxy.Invoke(method, args);
                LogSuccessfullyCalledMethod(method);
            }
            catch (Exception exception)
            {
                LogFailedToCallMethod(exception, method);
                // A throw without an operand preserves the original stack trace.
                throw;
            }
        }

        public async Task<T> Invoke<T>(string method, params object[] args)
        {
            try
            {
                LogCallingMethod(method);
                var result = await _innerHubProxy.Invoke<T>(method, args);
                LogSuccessfullyCalledMethod(method);
                return result;
            }
            catch (Exception exception)
            {
                LogFailedToCallMethod(exception, method);
                throw;
            }
        }

        /// <summary>
        /// The progress callback is passed through untouched. Only the start and end of the call
        /// are logged, not each progress report.
        /// </summary>
        public async Task Invoke<T>(string method, Action<T> onProgress, params object[] args)
        {
            try
            {
                LogCallingMethod(method);
                await _innerHubProxy.Invoke(method, onProgress, args);
                LogSuccessfullyCalledMethod(method);
            }
            catch (Exception exception)
            {
                LogFailedToCallMethod(exception, method);
                throw;
            }
        }

        /// <summary>
        /// Same bracketing as the other overloads: the result is returned only after the success
        /// line is written.
        /// </summary>
        public async Task<TResult> Invoke<TResult, TProgress>(string method, Action<TProgress> onProgress, params object[] args)
        {
            try
            {
                LogCallingMethod(method);
                var result = await _innerHubProxy.Invoke<TResult, TProgress>(method, onProgress, args);
                LogSuccessfullyCalledMethod(method);
                return result;
            }
            catch (Exception exception)
            {
                LogFailedToCallMethod(exception, method);
                throw;
            }
        }

        /// <summary>
        /// Subscribe is synchronous, so the log lines cover only creating the subscription, not
        /// later event deliveries.
        /// </summary>
        public Subscription Subscribe(string eventName)
        {
            try
            {
                LogSubscribingToEvent(eventName);
                var subscription = _innerHubProxy.Subscribe(eventName);
                LogSuccessfullySubscribedToEvent(eventName);
                return subscription;
            }
            catch (Exception exception)
            {
                LogFailedToSubscribeToEvent(exception, eventName);
                throw;
            }
        }

        /// <summary>
        /// A null name is logged as the text NULL, so the line still shows that a name was missing.
        /// </summary>
        private static void LogCallingMethod(string method) => _logger.Info($"Calling hub method: {method ?? "NULL"}");

        private static void LogSuccessfullyCalledMethod(string method) => _logger.Info($"Succesfully called hub method: {method ?? "NULL"}");

        private static void LogFailedToCallMethod(Exception exception, string method) => _logger.Error(exception, $"Failed to call hub method: {method ?? "NULL"}");

        private static void LogSubscribingToEvent(string eventName) => _logger.Info($"Subscribing to event: {eventName ?? "NULL"}");

        private static void LogSuccessfullySubscribedToEvent(string eventName) => _logger.Info($"Succesfully subscribed to event: {eventName ?? "NULL"}");

        private static void LogFailedToSubscribeToEvent(Exception exception, string eventName) => _logger.Error(exception, $"Failed to subscribe to event: {eventName ?? "NULL"}");
    }
    }
