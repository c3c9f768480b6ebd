/*
 * A MediatR command whose Location the handler passes to the connector's UpdateExitLocation.
 */
using MediatR;
using Calvelix.ServiceContracts.VPN.Models;

namespace Calvelix.Service.Features.VpnConnection.Commands;

public record UpdateVpnConnectionExitLocationCommand : IRequest
{
    public required Location Location { get; init; }
}
