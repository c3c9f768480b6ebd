/*
 * Declares a disposable SignalR client connection that can be started synchronously or
 * asynchronously and then stopped. It reports changes through ConnectionChanged and hands out
 * IHubProxy instances by name.
 */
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
