/*
 * Immutable event record carrying the changed VpnProtocol, which must be set at creation.
 */
using Calvelix.Domain.VPN;
namespace Calvelix.Domain.Settings.Events
{
    public record VpnProtocolChanged
    {
        public required VpnProtocol Protocol
        {
            get;
            init;
        }
    }
}
