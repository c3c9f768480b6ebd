/*
 * Immutable message carrying the current VPN state retry count.
 */
namespace Calvelix.Domain.VPN.Events;

public class VpnStateRetryCountChanged
{
    public VpnStateRetryCountChanged(int count)
    {
        Count = count;
    }

    public int Count { get; }
}
