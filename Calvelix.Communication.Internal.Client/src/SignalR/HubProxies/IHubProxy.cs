/*
 * Calls hub methods, with or without a typed result, and registers async handlers for server
 * events with zero to two arguments. Each subscription comes back as an IDisposable.
 */
namespace Calvelix.Communication.Internal.Client.SignalR.HubProxies;

using System;
using System.Threading;
using System.Threading.Tasks;

public interface IHubProxy
{
    Task Invoke(string method, object?[] args, CancellationToken token);

    Task<T> Invoke<T>(string method, object?[] args, CancellationToken token);

    IDisposable Subscribe(string eventName, Func<Task> handler);
    IDisposable Subscribe<T1>(string eventName, Func<T1, Task> handler);
    IDisposable Subscribe<T1, T2>(string eventName, Func<T1, T2, Task> handler);
}
