/*
 * Carries a protocol-level error: the protocol that raised it, its numeric code and its message.
 * All three are required.
 */
using System;

using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.Models;

public record VpnProtocolErrorOccured
{
    public required VpnProtocol Protocol { get; init; }
    public required Int32 ErrorCode { get; init; }
    public required String ErrorMessage { get; init; }
}
