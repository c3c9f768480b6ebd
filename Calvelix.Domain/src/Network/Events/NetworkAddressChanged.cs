/*
 * Event with no payload, raised when a network address changes.
 */
namespace Calvelix.Domain.Network.Events;

public sealed class NetworkAddressChanged
{
    public NetworkAddressChanged()
    {
    }
}
