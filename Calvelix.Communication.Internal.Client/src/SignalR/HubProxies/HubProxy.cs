/*
 * Sends every hub call through one SignalR connection as a single payload object. The payload
 * names the target hub and method, so one server endpoint can route calls for many hubs. Event
 * subscriptions are registered straight on the connection by name.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Calvelix.Communication.Internal.Client.SignalR.Models;

namespace Calvelix.Communication.Internal.Client.SignalR.HubProxies;

public class HubProxy : IHubProxy
{
    private readonly HubConnection _connection;
    private readonly string _hubName;

    public HubProxy(string hubName, HubConnection connection)
    {
        _hubName = hubName;
        _connection = connection;
    }

    public async Task Invoke(string method, object?[]? args, CancellationToken token)
    {
        // Calls with no result go to the server method "Invoke". Calls that expect a value use
        // "InvokeWithReturn".
        await _connection.InvokeCoreAsync("Invoke", BuildArguments(method, args), token);
    }

    public async Task<T> Invoke<T>(string method, object?[]? args, CancellationToken token)
    {
        return await _connection.InvokeCoreAsync<T>("InvokeWithReturn",
            BuildArguments(method, args), token);
    }

    public IDisposable Subscribe(string methodName, Func<Task> handler)
    {
        // Disposing the returned object removes this handler from the connection.
        return _connection.On(methodName, handler);
    }

    public IDisposable Subscribe<T1>(string methodName, Func<T1, Task> handler)
    {
        return _connection.On(methodName, handler);
    }

    public IDisposable Subscribe<T1, T2>(string methodName, Func<T1, T2, Task> handler)
    {
        return _connection.On(methodName, handler);
    }

    /// <summary>
    /// Example: with hub name "Orders", a call Invoke("Get", [1]) sends one argument, an
    /// InvocationPayload holding HubName "Orders", MethodName "Get" and Arguments [1].
    /// </summary>
    private object?[] BuildArguments(string? methodName, object?[]? args)
    {
        return new object?[]
        {
            new InvocationPayload
            {
                HubName = _hubName,
                MethodName = methodName,
                Arguments = args
            }
        };
    }
}
