/*
 * Wraps an IHubProxy so that hub calls wait while a service connection reports itself down, and
 * never throw. The connection's ConnectionChanged event switches an availability flag and a
 * ManualResetEventSlim. Each Invoke checks the flag and, if it is cleared, waits up to 5 seconds
 * on the event, then either calls the inner proxy or logs a timeout. Exceptions from the inner
 * call are logged and swallowed, and the overloads with a result then return default. Subscribe
 * and the indexer pass straight through without waiting.
 */
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Hubs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using Calvelix.Infrastructure.Communication.SignalR.Connections;
using Calvelix.Infrastructure.Communication.SignalR.EventArguments;
using Calvelix.Utilities;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Communication.SignalR.HubProxies
{
    public class TolerantHubProxy : IHubProxy
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private readonly IHubProxy _innerProxy;
        /// <summary>
        /// The event starts unset, but _isAvailable starts true, so calls made before any
        /// connection event go straight through without waiting.
        /// </summary>
        private readonly ManualResetEventSlim _availabilityEvent = new ManualResetEventSlim(false);

        /// <summary>
        /// Cleared on disconnect, so WaitUntilAvailable then waits on the event.
        /// </summary>
        private volatile bool _isAvailable = true;

        public TolerantHubProxy(IHubProxy innerProxy,
            IServiceHubConnection antivirusConnection)
        {
            _innerProxy = innerProxy;
            // Availability changes only through this event; the proxy never probes the connection
            // itself.
            antivirusConnection.ConnectionChanged += OnAntivirusServiceAvailabilityChanged;
        }

        public JToken this[string name]
        {
            get => _innerProxy[name];
            set => _innerProxy[name] = value;
        }

        public JsonSerializer JsonSerializer => _innerProxy.JsonSerializer;

        public async Task Invoke(string method, params object[] args)
        {
            try
            {
                if (await WaitUntilAvailable())
                {
                    await _innerProxy.Invoke(method, args);
                }
                else
                {
                    LogMethodCallTimedOut(method);
                }
            }
            catch (Exception e)
            {
                // Swallowing here means the returned task completes successfully even when the
                // inner call failed.
                _logger.Error(e, $"Exception on method: {method}");
            }
        }

        public async Task<T> Invoke<T>(string method, params object[] args)
        {
            try
            {
                if (await WaitUntilAvailable())
                {
                    return await _innerProxy.Invoke<T>(method, args);
                }
                else
                {
                    LogMethodCallTimedOut(method);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Exception on method: {method}");
            }

            // Reached after a timeout or a logged exception. For a reference type T the caller
            // receives null, and for a value type its zero value, such as 0 for int.
            return default;
        }

        public async Task Invoke<T>(string method, Action<T> onProgress, params object[] args)
        {
            try
            {
                if (await WaitUntilAvailable())
                {
                    await _innerProxy.Invoke(method, onProgress, args);
                }
                else
                {
                    LogMethodCallTimedOut(method);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Exception on method: {method}");
            }
        }

        public async Task<TResult> Invoke<TResult, TProgress>(string method, Action<TProgress> onProgress,
            params object[] args)
        {
            try
            {
                if (await WaitUntilAvailable())
                {
                    return await _innerProxy.Invoke<TResult, TProgress>(method, onProgress, args);
                }
                else
                {
                    LogMethodCallTimedOut(method);
                }
            }
            catch (Exception e)
            {
                _logger.Error(e, $"Exception on method: {method}");
            }

            return default;
        }

        public Subscription Subscribe(string eventName)
        {
            return _innerProxy.Subscribe(eventName);
        }

        private async Task<bool> WaitUntilAvailable()
        {
            var isHubProxyAvailable = _isAvailable;
            if (!isHubProxyAvailable)
            {
                // The result of the 5000 ms wait becomes the answer. False makes the caller log a
                // timeout and skip the inner call entirely.
                isHubProxyAvailable = await _availabilityEvent.WaitAsync(5000);
            }

            return isHubProxyAvailable;
        }

        private void OnAntivirusServiceAvailabilityChanged(ConnectionChangedArgs connectionChanged)
        {
            if (connectionChanged.IsConnected)
            {
                // The event is set before the flag turns true, so a caller that already read the
                // flag as false finds the event set and stops waiting.
                _availabilityEvent.Set();
                _isAvailable = true;
            }
            else
            {
                // On disconnect the flag is cleared before Reset. A caller reading the flag
                // between the two steps still finds the event set and proceeds.
                _isAvailable = false;
                _availabilityEvent.Reset();
            }
        }

        /// <summary>
        /// Timeouts are logged at Info level, not as errors, and nothing is thrown.
        /// </summary>
        private static void LogMethodCallTimedOut(string method) => _logger.Info($"Hub method call timed out: {method ?? "NULL"}");
    }
    }
