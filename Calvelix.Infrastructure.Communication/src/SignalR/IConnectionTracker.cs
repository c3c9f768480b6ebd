/*
 * Declares tracking of which hub types each client key is connected to, plus a ClientDisconnected
 * event that carries a string.
 */
namespace Calvelix.Infrastructure.Communication.SignalR;

public interface IConnectionTracker
{
    event EventHandler<string> ClientDisconnected;

    void AddHubConnection(string clientKey, Type hubType);

    void RemoveHubConnection(string clientKey, Type hubType);

    bool AnyConnectionWithHub(Type hubType);
}
