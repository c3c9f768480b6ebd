/*
 * Data-less MediatR request without a response value, matched to handlers by type.
 */
using MediatR;

namespace Calvelix.Service.Features.VpnConnection.Commands;

public record DisablePauseCommand : IRequest;
