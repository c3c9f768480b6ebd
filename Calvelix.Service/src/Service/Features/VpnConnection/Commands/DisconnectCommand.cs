/*
 * MediatR request with no response value, holding only the required reason and change intent.
 */
using MediatR;
using Calvelix.ServiceContracts.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Commands;

public record DisconnectCommand : IRequest
{
    public required ConnectionReason ConnectionReason { get; init; }
    public required ConnectionChangeIntent ConnectionChangeIntent { get; init; }
}
