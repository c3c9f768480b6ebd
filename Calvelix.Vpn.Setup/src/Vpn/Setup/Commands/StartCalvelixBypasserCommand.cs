/*
 * Marker MediatR request; its handler alone decides the work, taking no input.
 */
using MediatR;

namespace Calvelix.Vpn.Setup.Commands;

public record StartCalvelixBypasserCommand : IRequest;
