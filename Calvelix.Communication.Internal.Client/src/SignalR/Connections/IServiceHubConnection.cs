/*
 * Contract for an authenticated hub connection: start it, watch its connection changes and state,
 * and get proxies for named hubs.
 */
namespace Calvelix.Communication.Internal.Client.SignalR.Connections;

using System;
using System.Threading.Tasks;
using EventArguments;
using HubProxies;
using Calvelix.Utilities.ServiceState;

public interface IServiceHubConnection : IAsyncDisposable
{
    event Action<ConnectionChangedArgs>? ConnectionChanged;

    bool IsConnected { get; }
    bool IsDisconnected { get; }

    ServiceConnectionState ServiceConnectionState { get; }

    Task Connect(bool isRecovery = false);

    IHubProxy GetHubProxy(string hubName);
}
