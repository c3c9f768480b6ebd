/*
 * Records why a disconnect was requested and the intended change. Both values are required when
 * the record is created.
 */
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Models;

public record VpnDisconnectRequest
{
    public required ConnectionReason ConnectionReason { get; init; }
    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }
}
