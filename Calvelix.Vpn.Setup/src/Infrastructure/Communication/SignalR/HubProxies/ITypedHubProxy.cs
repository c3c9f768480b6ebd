/*
 * Declares a typed wrapper over a hub proxy. Calls, with or without a result, are written as
 * expressions against the server contract TServer. Subscriptions name a method of the client
 * contract TClient that takes zero, one or two arguments.
 */
using System.Linq.Expressions;

namespace Calvelix.Infrastructure.Communication.SignalR.HubProxies
{
    public interface ITypedHubProxy<TServer, TClient>
    {
        Task<T> Get<T>(Expression<Func<TServer, Task<T>>> invoke);
        Task Invoke(Expression<Func<TServer, Task>> invoke);
        void Subscribe(Expression<Func<TClient, Action>> method, Action handler);
        void Subscribe<T>(Expression<Func<TClient, Action<T>>> method, Action<T> handler);
        void Subscribe<T1, T2>(Expression<Func<TClient, Action<T1, T2>>> method, Action<T1, T2> handler);
    }
}
