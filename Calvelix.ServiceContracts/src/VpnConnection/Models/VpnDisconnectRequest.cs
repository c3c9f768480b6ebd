/*
 * Disconnect request record carrying only the reason and intent for the change.
 */
namespace Calvelix.ServiceContracts.VpnConnection.Models;

public record VpnDisconnectRequest
{
    public required ConnectionReason ConnectionReason { get; init; }

    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }
}
