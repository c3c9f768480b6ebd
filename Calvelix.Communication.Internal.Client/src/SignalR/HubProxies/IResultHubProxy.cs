/*
 * Declares a hub proxy in which server calls are picked by expressions over TServer and return
 * FluentResults Result values, while client events picked over TClient get async handlers.
 */
using System.Linq.Expressions;
using FluentResults;

namespace Calvelix.Communication.Internal.Client.SignalR.HubProxies;

public interface IResultHubProxy<TServer, TClient>
{
    /// <summary>
    /// Result&lt;T&gt; carries either the awaited value or errors, so callers check success rather
    /// than read T directly.
    /// </summary>
    Task<Result<T>> Get<T>(
        Expression<Func<TServer, Task<T>>> invoke,
        CancellationToken token = default
    );

    Task<Result> Invoke(
        Expression<Func<TServer, Task>> invoke,
        CancellationToken token = default
    );

    void Subscribe(
        Expression<Func<TClient, Func<Task>>> method,
        Func<Task> handler
    );

    void Subscribe<T>(
        Expression<Func<TClient, Func<T, Task>>> method,
        Func<T, Task> handler
    );

    void Subscribe<T1, T2>(
        Expression<Func<TClient, Func<T1, T2, Task>>> method,
        Func<T1, T2, Task> handler
    );
}
