/*
 * Wraps a protocol-reported VPN state in a required, immutable record.
 */
namespace Calvelix.Service.Features.VpnConnection.Models;

public record VpnStateChanged
{
    public required ProtocolVpnState State { get; init; }
}
