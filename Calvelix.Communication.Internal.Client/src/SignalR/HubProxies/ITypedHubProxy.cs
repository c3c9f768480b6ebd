/*
 * Declares the same proxy shape as the Result-returning variant, except that Get yields the raw
 * value and Invoke a plain Task.
 */
using System.Linq.Expressions;

namespace Calvelix.Communication.Internal.Client.SignalR.HubProxies;

public interface ITypedHubProxy<TServer, TClient>
{
    Task<T> Get<T>(
        Expression<Func<TServer, Task<T>>> invoke,
        CancellationToken token = default
    );

    Task Invoke(
        Expression<Func<TServer, Task>> invoke,
        CancellationToken token = default
    );

    void Subscribe(
        Expression<Func<TClient, Func<Task>>> method,
        Func<Task> handler
    );

    /// <summary>
    /// The expression selects a TClient member whose delegate takes one T, and the handler's
    /// signature matches it.
    /// </summary>
    void Subscribe<T>(
        Expression<Func<TClient, Func<T, Task>>> method,
        Func<T, Task> handler
    );

    void Subscribe<T1, T2>(
        Expression<Func<TClient, Func<T1, T2, Task>>> method,
        Func<T1, T2, Task> handler
    );
}
