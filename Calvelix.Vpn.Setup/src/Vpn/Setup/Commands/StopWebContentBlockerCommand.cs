/*
 * Parameterless MediatR request; the handler receives no data beyond the type.
 */
using MediatR;

namespace Calvelix.Vpn.Setup.Commands;

public record StopWebContentBlockerCommand : IRequest;
