/*
 * Wraps a disposable SignalR client hub connection. It can be started in a blocking or
 * asynchronous way and stopped, reports connection changes through an event, and creates hub
 * proxies by name.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using Calvelix.Infrastructure.Communication.SignalR.EventArguments;

namespace Calvelix.Infrastructure.Communication.SignalR.Connections
{
    public interface IServiceHubConnection : IDisposable
    {
        bool IsConnected { get; }

        void Start();

        Task StartAsync();

        void Stop();

        event Action<ConnectionChangedArgs> ConnectionChanged;

        IHubProxy CreateProxy(string proxyName);
    }
}
