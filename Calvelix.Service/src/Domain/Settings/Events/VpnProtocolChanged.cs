/*
 * Immutable event holding the VPN protocol that was selected, fixed at construction.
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
