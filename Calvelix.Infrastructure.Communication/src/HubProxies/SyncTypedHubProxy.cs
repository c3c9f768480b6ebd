/*
 * Blocking front for TypedHubProxy. Get and Invoke start the async call on the thread pool with
 * Task.Run, then block the caller on Result or Wait. The Subscribe overloads forward directly
 * because they are already synchronous.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Communication.SignalR.HubProxies
{
    public class SyncTypedHubProxy<TServer, TClient>
    {
        private readonly TypedHubProxy<TServer, TClient> _hubProxy;

        public SyncTypedHubProxy(TypedHubProxy<TServer, TClient> hubProxy)
        {
            _hubProxy = hubProxy;
        }

        public T Get<T>(Expression<Func<TServer, Task<T>>> invoke)
        {
            // Because of Task.Run, the awaits inside TypedHubProxy do not resume on the blocked
            // caller's synchronization context. Failures reach the caller wrapped in an
            // AggregateException.
            return Task.Run(() => _hubProxy.Get(invoke)).Result;
        }

        public void Invoke(Expression<Func<TServer, Task>> invoke)
        {
            Task.Run(() => _hubProxy.Invoke(invoke)).Wait();
        }

        public void Subscribe(Expression<Func<TClient, Action>> method, Action handler)
        {
            _hubProxy.Subscribe(method, handler);
        }

        public void Subscribe<T>(Expression<Func<TClient, Action<T>>> method, Action<T> handler)
        {
            _hubProxy.Subscribe(method, handler);
        }

        public void Subscribe<T1, T2>(Expression<Func<TClient, Action<T1, T2>>> method, Action<T1, T2> handler)
        {
            _hubProxy.Subscribe(method, handler);
        }
    }
}
