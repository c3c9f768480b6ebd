/*
 * Wraps an IHubProxy so that hub calls never throw and wait briefly for a lost connection to
 * return. Each Invoke overload first asks Connected whether the connection is usable, then
 * forwards the call or logs that the hub is unavailable. Any exception is caught and logged, and
 * the generic overloads then return default. Connection state comes from the service connection's
 * ConnectionChanged event, which sets the two shared flags that Connected reads. Subscribe, the
 * indexer and JsonSerializer pass straight through and are not guarded.
 */
using System.Threading;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Hubs;
using NLog;
using Calvelix.Infrastructure.Communication.SignalR.Connections;
using Calvelix.Infrastructure.Communication.SignalR.EventArguments;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Communication.SignalR.HubProxies
{
    using System;
    using System.Threading.Tasks;
    using global::Newtonsoft.Json;
    using global::Newtonsoft.Json.Linq;

    public class TolerantHubProxy : IHubProxy
    {
        private static readonly Logger Logger =
            LogManager.GetCurrentClassLogger();

        /// <summary>
        /// connected is the wait handle for a restored connection. debounce is the fast-path flag.
        /// It starts true, so calls go straight through until the first disconnect is reported.
        /// </summary>
        private readonly IHubProxy hubProxy;
        private readonly ManualResetEventSlim connected = new ManualResetEventSlim();
        private volatile bool debounce = true;

        public TolerantHubProxy(
            IHubProxy innerProxy,
            IServiceHubConnection antivirusConnection
        )
        {
            this.hubProxy = innerProxy;
            antivirusConnection.ConnectionChanged +=
                this.OnAntivirusConnectionChanged;
        }

        public JToken this[string name]
        {
            get => this.hubProxy[name];
            set => this.hubProxy[name] = value;
        }

        public JsonSerializer JsonSerializer => this.hubProxy.JsonSerializer;

        public async Task Invoke(string method, params object[] args)
        {
            try
            {
                if (await this.Connected())
                {
                    await this.hubProxy.Invoke(method, args);
                }
                else
                {
                    LogUnavailable(method);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, $"{nameof(TolerantHubProxy)}.{nameof(Invoke)}: {method} failed");
            }
        }

        /// <summary>
        /// On a timeout or a caught exception the caller gets default(T), for example null for
        /// reference types or 0 for int, so a failure can't be told apart from a genuine default
        /// result.
        /// </summary>
        public async Task<T> Invoke<T>(string method, params object[] args)
        {
            try
            {
                if (await this.Connected())
                {
                    return await this.hubProxy.Invoke<T>(method, args);
                }
                LogUnavailable(method);
            }
            catch (Exception e)
            {
                Logger.Error(e, $"{nameof(TolerantHubProxy)}.{nameof(Invoke)}: {method} failed");
            }
            return default(T);
        }

        public async Task Invoke<T>(string method, Action<T> onProgress, params object[] args)
        {
            try
            {
                if (await this.Connected())
                {
                    await this.hubProxy.Invoke(method, onProgress, args);
                }
                else
                {
                    LogUnavailable(method);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, $"{nameof(TolerantHubProxy)}.{nameof(Invoke)}: {method} failed");
            }
        }

        public async Task<TResult> Invoke<TResult, TProgress>(string method, Action<TProgress> onProgress,
            params object[] args)
        {
            try
            {
                if (await this.Connected())
                {
                    return await this.hubProxy.Invoke<TResult, TProgress>(method, onProgress, args);
                }

                LogUnavailable(method);
            }
            catch (Exception e)
            {
                Logger.Error(e, $"{nameof(TolerantHubProxy)}.{nameof(Invoke)}: {method} failed");
            }
            return default(TResult);
        }

        /// <summary>
        /// Unlike Invoke, this does not check the connection and does not catch exceptions.
        /// </summary>
        public Subscription Subscribe(string eventName)
        {
            return this.hubProxy.Subscribe(eventName);
        }

        /// <summary>
        /// When debounce is false, this waits up to 5000 ms for the connected event. It returns
        /// false if the connection is not reported back within that time, and the caller then logs
        /// the method as unavailable.
        /// </summary>
        private async Task<bool> Connected()
        {
            // Short-circuits: while connected the wait on the connected event does not run.
            return this.debounce || await this.connected.WaitAsync(5000);
        }

        /// <summary>
        /// On connect, the event is set before debounce turns true. On disconnect, debounce turns
        /// false before the event is reset. This order means Connected falls back to waiting on the
        /// event only after the fast path is already off.
        /// </summary>
        private void OnAntivirusConnectionChanged(ConnectionChangedArgs connectionChangedArgs)
        {
            if (connectionChangedArgs.IsConnected)
            {
                this.connected.Set();
                this.debounce = true;
            }
            else
            {
                this.debounce = false;
                this.connected.Reset();
            }
        }

        /// <summary>
        /// A null method name is logged as "n/a". This is logged at Info level, while exceptions
        /// are logged as errors.
        /// </summary>
        private static void LogUnavailable(string method)
        {
            Logger.Info($"{nameof(TolerantHubProxy)}.{nameof(Invoke)}: {method ?? "n/a"} failed because hub connection is not available");
        }
    }
}
