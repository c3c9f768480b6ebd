/*
 * Wraps a TypedHubProxy so that callers without async code can call hub methods. Get and Invoke
 * block the calling thread until the inner task finishes, while the Subscribe overloads pass
 * straight through to the inner proxy.
 */
namespace Calvelix.Infrastructure.Communication.SignalR.HubProxies
{
    using System;
    using System.Linq.Expressions;
    using System.Threading.Tasks;

    public class SyncTypedHubProxy<TServer, TClient>
    {
        private readonly TypedHubProxy<TServer, TClient> hubProxy;

        public SyncTypedHubProxy(TypedHubProxy<TServer, TClient> hubProxy)
        {
            this.hubProxy = hubProxy;
        }

        /// <summary>
        /// The inner Get runs on the thread pool through Task.Run, so its continuations do not need
        /// the caller's synchronization context while Result blocks; any failure comes back wrapped
        /// in an AggregateException.
        /// </summary>
        public T Get<T>(Expression<Func<TServer, Task<T>>> invoke)
        {
            return Task.Run(() => this.hubProxy.Get(invoke)).Result;
        }

        /// <summary>
        /// Blocks the same way as Get, and throws AggregateException if the inner task faults.
        /// </summary>
        public void Invoke(Expression<Func<TServer, Task>> invoke)
        {
            Task.Run(() => this.hubProxy.Invoke(invoke)).Wait();
        }

        public void Subscribe(Expression<Func<TClient, Action>> method, Action handler)
        {
            this.hubProxy.Subscribe(method, handler);
        }

        public void Subscribe<T>(Expression<Func<TClient, Action<T>>> method, Action<T> handler)
        {
            this.hubProxy.Subscribe(method, handler);
        }

        public void Subscribe<T1, T2>(Expression<Func<TClient, Action<T1, T2>>> method, Action<T1, T2> handler)
        {
            this.hubProxy.Subscribe(method, handler);
        }
    }
}
