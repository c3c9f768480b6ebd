/*
 * MediatR request with no payload or response that asks for the bypasser to be installed.
 */
using MediatR;

namespace Calvelix.Service.Features.Bypasser.Commands;

public record InstallBypasserCommand : IRequest;
