using Microsoft.AspNet.SignalR.Client;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Communication.SignalR.HubProxies
{
    /// <summary>
    /// Represents strongly typed synchronous hub proxy.
    /// </summary>
    public class SyncTypedHubProxy<TServer, TClient>
    {
        readonly TypedHubProxy<TServer, TClient> _hubProxy;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncTypedHubProxy{TServer,TClient}"/> class.
        /// </summary>
        /// <param name="hubProxy">Real hub proxy to use.</param>
        public SyncTypedHubProxy(TypedHubProxy<TServer, TClient> hubProxy)
        {
            _hubProxy = hubProxy;
        }

        /// <summary>
        /// Invokes a method on the server and returns strongly typed result.
        /// </summary>
        /// <typeparam name="T">Type of response expected back.</typeparam>
        /// <param name="invoke">Invocation builder</param>
        /// <returns><cref>Task</cref> representing invocation result.</returns>
        public T Get<T>(Expression<Func<TServer, Task<T>>> invoke)
        {            
            // Task.Run starts the asynchronous call on the thread pool before blocking. This keeps
            // its continuations off the caller's synchronization context, which could otherwise
            // deadlock when called from a UI thread. Server errors surface from .Result wrapped in
            // an AggregateException.
            return Task.Run(() => _hubProxy.Get(invoke)).Result;
        }

        /// <summary>
        /// Invokes a method on the server.
        /// </summary>
        /// <param name="invoke">Invocation builder.</param>
        /// <returns>Task representing invocation.</returns>
        public void Invoke(Expression<Func<TServer, Task>> invoke)
        {
            // This blocks the same way as Get. Wait also wraps any server error in an
            // AggregateException.
            Task.Run(() => _hubProxy.Invoke(invoke)).Wait();
        }

        /// <summary>
        /// Registers to handle an event.
        /// </summary>
        /// <param name="method">Event builder.</param>
        /// <param name="handler">Handler for the event.</param>
        public void Subscribe(Expression<Func<TClient, Action>> method, Action handler)
        {
            // Registering a handler does not wait on the server, so subscriptions pass straight
            // through without blocking.
            _hubProxy.Subscribe(method, handler);
        }

        /// <summary>
        /// Registers to handle an event.
        /// </summary>
        /// <typeparam name="T">Type of the only argument expected by the event handler.</typeparam>
        /// <param name="method">Event builder.</param>
        /// <param name="handler">Handler for the event.</param>
        public void Subscribe<T>(Expression<Func<TClient, Action<T>>> method, Action<T> handler)
        {
            _hubProxy.Subscribe(method, handler);
        }

        /// <summary>
        /// Registers to handle an event.
        /// </summary>
        /// <typeparam name="T1">Type of the first argument expected by the event handler.</typeparam>
        /// <typeparam name="T2">Type of the second argument expected by the event handler.</typeparam>
        /// <param name="method">Event builder.</param>
        /// <param name="handler">Handler for the event.</param>
        public void Subscribe<T1, T2>(Expression<Func<TClient, Action<T1, T2>>> method, Action<T1, T2> handler)
        {
            _hubProxy.Subscribe(method, handler);
        }
    }
}
