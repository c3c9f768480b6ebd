/*
 * Wraps an IHubProxy so that every hub method call first waits for the given HubConnection to be
 * Connected. If that does not happen within the timeout (5 seconds by default), the call fails
 * with TimeoutException. State changes set or reset a ManualResetEventSlim and an availability
 * flag. Calls check the flag and otherwise wait on the event. Exceptions from the inner proxy are
 * not caught, and Subscribe and the indexer never wait.
 */
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Hubs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Calvelix.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Communication.SignalR.HubProxies
{
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global", Justification = "Required for root service initialization")]
    public class WaitableHubProxy : IHubProxy
    {
        private readonly IHubProxy _innerProxy;
        private readonly ManualResetEventSlim _availabilityEvent = new ManualResetEventSlim(false);

        private readonly TimeSpan _waitTimeout;
        /// <summary>
        /// Starts false, so calls made before the first change to Connected wait on the event and
        /// time out if no such change arrives.
        /// </summary>
        private bool _isAvailable;

        public WaitableHubProxy(IHubProxy innerProxy, HubConnection hubConnection) : this(innerProxy, hubConnection, TimeSpan.FromSeconds(5))
        {
        }

        public WaitableHubProxy(IHubProxy innerProxy, HubConnection hubConnection, TimeSpan waitTimeout)
        {
            _innerProxy = innerProxy;
            _waitTimeout = waitTimeout;
            hubConnection.StateChanged += OnHubConnectionStateChanged;
        }

        public JToken this[string name]
        {
            get => _innerProxy[name];
            set => _innerProxy[name] = value;
        }

        public JsonSerializer JsonSerializer => _innerProxy.JsonSerializer;

        public Task Invoke(string method, params object[] args)
        {
            // The inner call is deferred in a lambda so it runs only after availability is
            // confirmed. A timed-out call never reaches the inner proxy.
            return WhenAvailable(() => _innerProxy.Invoke(method, args));
        }

        public Task<T> Invoke<T>(string method, params object[] args)
        {
            return WhenAvailable(() => _innerProxy.Invoke<T>(method, args));
        }

        public Task Invoke<T>(string method, Action<T> onProgress, params object[] args)
        {
            return WhenAvailable(() => _innerProxy.Invoke(method, onProgress, args));
        }

        public Task<TResult> Invoke<TResult, TProgress>(string method, Action<TProgress> onProgress, params object[] args)
        {
            return WhenAvailable(() => _innerProxy.Invoke<TResult, TProgress>(method, onProgress, args));
        }

        public Subscription Subscribe(string eventName)
        {
            return _innerProxy.Subscribe(eventName);
        }

        private async Task<T> WhenAvailable<T>(Func<Task<T>> action)
        {
            if (!await WaitUntilAvailable())
                throw TimeoutException();

            return await action();
        }

        private async Task WhenAvailable(Func<Task> action)
        {
            if (!await WaitUntilAvailable())
                throw TimeoutException();

            await action();
        }

        private async Task<bool> WaitUntilAvailable()
        {
            // The cast drops fractions of a millisecond, so a 1.5 ms timeout waits 1 ms. A true
            // flag skips the wait entirely.
            return _isAvailable || await _availabilityEvent.WaitAsync((int)_waitTimeout.TotalMilliseconds);
        }

        private void OnHubConnectionStateChanged(StateChange obj)
        {
            // Every state other than Connected, including Connecting and Reconnecting, counts as
            // unavailable and makes new calls wait.
            _isAvailable = obj.NewState == ConnectionState.Connected;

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
    }
