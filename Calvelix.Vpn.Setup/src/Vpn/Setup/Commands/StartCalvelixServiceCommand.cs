/*
 * MediatR request with no fields and no response; dispatched through IMediator.Send.
 */
namespace Calvelix.Vpn.Setup.Commands;

using MediatR;

public record StartCalvelixServiceCommand : IRequest;
