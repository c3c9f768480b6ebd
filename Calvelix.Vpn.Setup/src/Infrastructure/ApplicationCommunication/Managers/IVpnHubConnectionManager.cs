/*
 * Declares VPN service connection control: an async start that returns a bool, a synchronous stop,
 * and an availability event that carries a bool.
 */
namespace Calvelix.Infrastructure.ApplicationCommunication.Managers;

public interface IVpnHubConnectionManager
{
    bool IsConnected { get; }
    event EventHandler<bool> VpnServiceAvailabilityChanged;
    Task<bool> StartConnection();
    void StopConnection();
}
