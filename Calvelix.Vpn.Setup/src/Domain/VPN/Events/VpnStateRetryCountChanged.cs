/*
 * Immutable event carrying one retry count, stored as given without any range check.
 */
namespace Calvelix.Domain.VPN.Events
{
    public class VpnStateRetryCountChanged
    {
        private readonly int count;

        public VpnStateRetryCountChanged(int count)
        {
            this.count = count;
        }

        public int Count => count;
    }
}
