/*
 * Empty record request for MediatR; awaiting Send finishes when its handler does.
 */
using MediatR;

namespace Calvelix.Vpn.Setup.Commands;

public record StopCalvelixBypasserCommand : IRequest;
