/*
 * Records which client keys hold connections to which hub types and answers whether any client
 * uses a hub type. Raises ClientDisconnected with a string argument.
 */
using System;
using Microsoft.AspNet.SignalR.Hubs;

namespace Calvelix.Infrastructure.Communication.SignalR
{
    public interface IConnectionTracker
    {
        event EventHandler<string> ClientDisconnected;

        void AddHubConnection(string clientKey, Type hubType);

        void RemoveHubConnection(string clientKey, Type hubType);

        bool AnyConnectionWithHub(Type hubType);
    }
}
