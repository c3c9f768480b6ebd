/*
 * Immutable event payload carrying one VpnProtocol value, set in the constructor and exposed
 * through Protocol.
 */
using Calvelix.Domain.VPN;

namespace Calvelix.Domain.Settings.Events
{
    public class VpnProtocolChanged
    {
        private readonly VpnProtocol protocol;

        public VpnProtocolChanged(VpnProtocol protocol)
        {
            this.protocol = protocol;
        }

        public VpnProtocol Protocol => protocol;
    }
}
