using Calvelix.Communication.Internal.Client.SignalR.Connections;
using Calvelix.Communication.Internal.Client.SignalR.EventArguments;
using Calvelix.Communication.Internal.Client.SignalR.HubProxies;
using Calvelix.Utilities.ServiceState;

namespace Calvelix.Infrastructure.Tests;

/// <summary>
/// Stands where the SignalR hub proxy would be: records each call and answers Invoke&lt;T&gt;
/// with the value given for that method (or fails every invoke with Failure); keeps the
/// two-argument event handlers so a test can play the service's part.
/// </summary>
public sealed class RecordingHubProxy : IHubProxy
{
    public List<(string Method, object?[] Args)> Calls { get; } = new();
    public Dictionary<string, object?> Answers { get; } = new();
    public Dictionary<string, Delegate> Handlers { get; } = new();
    public Exception? Failure { get; set; }

    public Task Invoke(string method, object?[] args, CancellationToken token)
    {
        Calls.Add((method, args));
        return Failure == null ? Task.CompletedTask : Task.FromException(Failure);
    }

    public Task<T> Invoke<T>(string method, object?[] args, CancellationToken token)
    {
        Calls.Add((method, args));
        return Task.FromResult((T)Answers[method]!);
    }

    public IDisposable Subscribe(string eventName, Func<Task> handler) => new NoSubscription();
    public IDisposable Subscribe<T1>(string eventName, Func<T1, Task> handler) => new NoSubscription();
    public IDisposable Subscribe<T1, T2>(string eventName, Func<T1, T2, Task> handler)
    {
        Handlers[eventName] = handler;
        return new NoSubscription();
    }

    private sealed class NoSubscription : IDisposable
    {
        public void Dispose()
        {
        }
    }
}

/// <summary>
/// A connected service connection that hands out one recording proxy a hub name.
/// </summary>
public sealed class RecordingHubConnection : IServiceHubConnection
{
    public Dictionary<string, RecordingHubProxy> Hubs { get; } = new();

    public event Action<ConnectionChangedArgs>? ConnectionChanged;

    public bool IsConnected => true;
    public bool IsDisconnected => false;
    public ServiceConnectionState ServiceConnectionState => default;

    public Task Connect(bool isRecovery = false) => Task.CompletedTask;

    public IHubProxy GetHubProxy(string hubName)
    {
        var proxy = new RecordingHubProxy();
        Hubs[hubName] = proxy;
        return proxy;
    }

    public void RaiseConnected() => ConnectionChanged?.Invoke(new ConnectionChangedArgs(true));

    public ValueTask DisposeAsync() => ValueTask.CompletedTask;
}
