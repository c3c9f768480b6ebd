using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Hubs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Calvelix.Infrastructure.Communication.SignalR.HubProxies;
using Xunit;

namespace Calvelix.Infrastructure.Communication.Tests;

/// <summary>
/// Name is a property so a non-call expression can be tried against Get.
/// </summary>
public interface IScanHubServer
{
    Task<int> StartScan(string path, int depth);

    Task StopScan(Guid scanId);

    Task<string> Name { get; }
}

/// <summary>
/// One callback each with zero, one and two arguments, matching the three Subscribe overloads.
/// </summary>
public interface IScanHubClient
{
    void OnScanFinished();

    void OnProgress(int percent);

    void OnThreat(string path, string name);
}

public class TypedHubProxyTests
{
    private readonly RecordingHubProxy _hubProxy = new();
    private readonly TypedHubProxy<IScanHubServer, IScanHubClient> _typedProxy;

    public TypedHubProxyTests()
    {
        _typedProxy = new TypedHubProxy<IScanHubServer, IScanHubClient>(_hubProxy);
    }

    [Fact]
    public async Task Get_SendsTheMethodNameWithArgumentsEvaluatedAtCallTime()
    {
        var path = "C:\\first";
        _hubProxy.Result = 7;
        // The lambda captures the variable path, not its value, so arguments are read when Get
        // runs: the later path is sent, and 2 + 1 arrives as 3.
        Task<int> Call() => _typedProxy.Get(s => s.StartScan(path, 2 + 1));

        path = "C:\\second";
        var result = await Call();

        Assert.Equal(7, result);
        Assert.Equal("StartScan", _hubProxy.Method);
        Assert.Equal(new object[] { "C:\\second", 3 }, _hubProxy.Args);
    }

    [Fact]
    public async Task Invoke_SendsTheMethodNameAndArguments()
    {
        var scanId = Guid.NewGuid();

        await _typedProxy.Invoke(s => s.StopScan(scanId));

        Assert.Equal("StopScan", _hubProxy.Method);
        Assert.Equal(new object[] { scanId }, _hubProxy.Args);
    }

    [Fact]
    public async Task Get_RefusesAnExpressionThatIsNoMethodCall()
    {
        // A property access is no method call, so Get throws before anything reaches the hub.
        await Assert.ThrowsAsync<ArgumentException>(() => _typedProxy.Get(s => s.Name));
        Assert.Null(_hubProxy.Method);
    }

    [Fact]
    public void Subscribe_ListensToTheEventNamedAfterTheClientMethod()
    {
        // The event name is the name of the method group passed in.
        _typedProxy.Subscribe(c => c.OnScanFinished, () => { });
        _typedProxy.Subscribe<int>(c => c.OnProgress, _ => { });
        _typedProxy.Subscribe<string, string>(c => c.OnThreat, (_, _) => { });

        Assert.Equal(new[] { "OnScanFinished", "OnProgress", "OnThreat" }, _hubProxy.Subscriptions);
    }

    /// <summary>
    /// Keeps the last invoke and every subscription instead of talking to a hub.
    /// </summary>
    private sealed class RecordingHubProxy : IHubProxy
    {
        public string Method { get; private set; }

        public object[] Args { get; private set; }

        public object Result { get; set; }

        public List<string> Subscriptions { get; } = new();

        public JToken this[string name]
        {
            get => null;
            set { }
        }

        public JsonSerializer JsonSerializer { get; } = new();

        public Task Invoke(string method, params object[] args)
        {
            Record(method, args);
            return Task.CompletedTask;
        }

        public Task<T> Invoke<T>(string method, params object[] args)
        {
            Record(method, args);
            // Result is cast to the requested type, so it must hold a matching value, as the Get
            // test sets 7 for Task<int>.
            return Task.FromResult((T)Result);
        }

        /// <summary>
        /// The progress overloads ignore the callback and record like the plain ones.
        /// </summary>
        public Task Invoke<T>(string method, Action<T> onProgress, params object[] args) => Invoke(method, args);

        public Task<TResult> Invoke<TResult, TProgress>(string method, Action<TProgress> onProgress, params object[] args) =>
            Invoke<TResult>(method, args);

        public Subscription Subscribe(string eventName)
        {
            Subscriptions.Add(eventName);
            return new Subscription();
        }

        private void Record(string method, object[] args)
        {
            Method = method;
            Args = args;
        }
    }
}
