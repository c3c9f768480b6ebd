/*
 * Typed layer over a SignalR hub proxy. Server calls are written as expressions over TServer, and
 * client callbacks are selected by expressions over TClient rather than by method-name strings.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;

namespace Calvelix.Infrastructure.Communication.SignalR.HubProxies
{
    public interface ITypedHubProxy<TServer, TClient>
    {
        /// <summary>
        /// Get yields the server method's result, while Invoke is for server methods that return a
        /// bare Task.
        /// </summary>
        Task<T> Get<T>(Expression<Func<TServer, Task<T>>> invoke);
        Task Invoke(Expression<Func<TServer, Task>> invoke);        
        /// <summary>
        /// The Subscribe overloads cover client callbacks with zero, one or two arguments.
        /// </summary>
        void Subscribe(Expression<Func<TClient, Action>> method, Action handler);
        void Subscribe<T>(Expression<Func<TClient, Action<T>>> method, Action<T> handler);
        void Subscribe<T1, T2>(Expression<Func<TClient, Action<T1, T2>>> method, Action<T1, T2> handler);
    }
}
