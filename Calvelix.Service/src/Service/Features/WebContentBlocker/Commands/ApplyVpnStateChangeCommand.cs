/*
 * Immutable web content blocker command carrying a VPN state and protocol, both required in the
 * object initializer.
 */
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.WebContentBlocker.Commands
{
    public record ApplyVpnStateChangeCommand : IWebContentBlockerFeatureCommand
    {
        public required VpnState NewState { get; init; }
        public required VpnProtocol Protocol { get; init; }
    }
}
