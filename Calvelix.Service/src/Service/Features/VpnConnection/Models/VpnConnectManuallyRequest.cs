/*
 * Carries the inputs for connecting to an explicitly given server: credentials, host, port,
 * protocol, location, and why the connection changes.
 */
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Models;

public record VpnConnectManuallyRequest
{
    public required Guid ConnectionId { get; init; }
    public required string Username { get; init; }
    public required string Password { get; init; }
    public required string Host { get; init; }
    /// <summary>
    /// Required but nullable, so every caller must set Port explicitly, even when passing null.
    /// </summary>
    public required int? Port { get; init; }
    public required VpnProtocol Protocol { get; init; }
    public required Location Location { get; init; }
    public required ConnectionReason ConnectionReason { get; init; }
    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }
}
