/*
 * Declares a typed proxy contract: server calls are lambda expressions over TServer, and client
 * callbacks are chosen by expressions over TClient members.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Communication.SignalR.HubProxies
{
    public interface ITypedHubProxy<TServer, TClient>
    {
        Task<T> Get<T>(Expression<Func<TServer, Task<T>>> invoke);
        Task Invoke(Expression<Func<TServer, Task>> invoke);
        /// <summary>
        /// The handler's parameters must match the selected TClient delegate, and overloads cover
        /// zero to two arguments.
        /// </summary>
        void Subscribe(Expression<Func<TClient, Action>> method, Action handler);
        void Subscribe<T>(Expression<Func<TClient, Action<T>>> method, Action<T> handler);
        void Subscribe<T1, T2>(Expression<Func<TClient, Action<T1, T2>>> method, Action<T1, T2> handler);
    }
}
