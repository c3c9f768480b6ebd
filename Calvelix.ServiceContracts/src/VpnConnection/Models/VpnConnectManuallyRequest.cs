/*
 * Request record for a manual VPN connection with explicit credentials, a host and an optional
 * port. Its custom member printer keeps the password out of the record's generated ToString
 * output.
 */
using System.Text;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.ServiceContracts.VpnConnection.Models;

public record VpnConnectManuallyRequest
{
    public required Guid ConnectionId { get; init; }

    public required string Username { get; init; }

    public required string Password { get; init; }

    public required string Host { get; init; }

    /// <summary>
    /// Required but nullable, so callers must set it explicitly, though null is allowed.
    /// </summary>
    public required int? Port { get; init; }

    public required VpnProtocol Protocol { get; init; }

    public required Location Location { get; init; }

    public required ConnectionReason ConnectionReason { get; init; }

    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }

    /// <summary>
    /// Replaces the compiler-generated printer, so ToString shows "***" for any non-null password
    /// and nothing when it is null.
    /// </summary>
    protected virtual bool PrintMembers(StringBuilder builder)
    {
        builder.Append("ConnectionId = ").Append(ConnectionId);
        builder.Append(", Username = ").Append(Username);
        builder.Append(", Password = ").Append(Password is null ? null : "***");
        builder.Append(", Host = ").Append(Host);
        builder.Append(", Port = ").Append(Port);
        builder.Append(", Protocol = ").Append(Protocol);
        builder.Append(", Location = ").Append(Location);
        builder.Append(", ConnectionReason = ").Append(ConnectionReason);
        builder.Append(", ConnectionChangeIntent = ").Append(ConnectionChangeIntent);
        return true;
    }
}
