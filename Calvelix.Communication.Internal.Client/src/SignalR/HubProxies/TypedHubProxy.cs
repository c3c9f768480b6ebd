/*
 * Turns expressions over the server and client interfaces into the string method names and
 * argument arrays that an untyped hub proxy needs. A server call expression is read for its method
 * name and argument values and forwarded as Invoke. A client method expression is read only for
 * its name, which becomes the event name for the subscription.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Calvelix.Utilities.Reflection;

namespace Calvelix.Communication.Internal.Client.SignalR.HubProxies;

public class TypedHubProxy<TServer, TClient> : ITypedHubProxy<TServer, TClient>
{
    private readonly IHubProxy _hubProxy;

    public TypedHubProxy(IHubProxy hubProxy)
    {
        _hubProxy = hubProxy;
    }

    public async Task<T> Get<T>(Expression<Func<TServer, Task<T>>> invoke, CancellationToken token = new())
    {
        // The expression is only inspected here, never compiled or run, so no TServer instance is
        // needed.
        var methodCallInformation = invoke.GetMethodExpressionDetails();

        return await _hubProxy.Invoke<T>(methodCallInformation.MethodName, methodCallInformation.Arguments, token);
    }
    
    public async Task Invoke(Expression<Func<TServer, Task>> invoke, CancellationToken token = new ())
    {
        var methodCallInformation = invoke.GetMethodExpressionDetails();

        await _hubProxy.Invoke(methodCallInformation.MethodName, methodCallInformation.Arguments, token);
    }

    public void Subscribe(Expression<Func<TClient, Func<Task>>> method, Func<Task> handler)
    {
        // Only the name is taken from the expression. The handler is passed separately with its
        // matching signature.
        var methodName = method.GetUnaryExpressionName();
        
        // The IDisposable from the inner proxy is not returned, so the handler stays registered
        // for the life of the connection.
        _hubProxy.Subscribe(methodName, handler);
    }

    public void Subscribe<T>(Expression<Func<TClient, Func<T, Task>>> method, Func<T, Task> handler)
    {
        var methodName = method.GetUnaryExpressionName();
        
        _hubProxy.Subscribe(methodName, handler);
    }

    public void Subscribe<T1, T2>(Expression<Func<TClient, Func<T1, T2, Task>>> method, Func<T1, T2, Task> handler)
    {
        var methodName = method.GetUnaryExpressionName();
        
        _hubProxy.Subscribe(methodName, handler);
    }
}
