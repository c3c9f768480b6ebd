/*
 * Turns the exceptions of a typed hub proxy into FluentResults values. A call's outcome is then
 * returned as a success or failure result instead of thrown. Subscriptions are passed straight
 * through and are not wrapped.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;

namespace Calvelix.Communication.Internal.Client.SignalR.HubProxies;

public class ResultHubProxy<TServer, TClient> : IResultHubProxy<TServer, TClient>
{
    private readonly ITypedHubProxy<TServer, TClient> _hubProxy;

    public ResultHubProxy(ITypedHubProxy<TServer, TClient> hubProxy)
    {
        _hubProxy = hubProxy;
    }

    public async Task<Result<T>> Get<T>(Expression<Func<TServer, Task<T>>> invoke,
        CancellationToken token = new())
    {
        // Result.Try awaits the call. If it throws, the exception becomes a failed result whose
        // single error comes from ToExceptionalError. Otherwise the value is wrapped as a success.
        return await Result.Try(() => _hubProxy.Get(invoke, token), ToExceptionalError);
    }

    public async Task<Result> Invoke(Expression<Func<TServer, Task>> invoke, CancellationToken token = new())
    {
        return await Result.Try(() => _hubProxy.Invoke(invoke, token), ToExceptionalError);
    }

    public void Subscribe(Expression<Func<TClient, Func<Task>>> method, Func<Task> handler)
    {
        // The inner Subscribe returns nothing, so a subscription made here cannot be removed
        // through this type.
        _hubProxy.Subscribe(method, handler);
    }

    public void Subscribe<T>(Expression<Func<TClient, Func<T, Task>>> method, Func<T, Task> handler)
    {
        _hubProxy.Subscribe(method, handler);
    }

    public void Subscribe<T1, T2>(Expression<Func<TClient, Func<T1, T2, Task>>> method, Func<T1, T2, Task> handler)
    {
        _hubProxy.Subscribe(method, handler);
    }

    private static IError ToExceptionalError(Exception exception)
    {
        return new ExceptionalError(exception);
    }
}
