/*
 * Parameterless MediatR request with no response value, sent through the mediator to its
 * registered handler.
 */
using MediatR;

namespace TelleRen.Setup.Commands;

public record StartRepairCommand() : IRequest;
