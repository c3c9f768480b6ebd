/*
 * Payload-free MediatR request answered with a FluentResults Result, set apart from the plain stop
 * request by type.
 */
using FluentResults;
using MediatR;

namespace Calvelix.Service.Features.WebContentBlocker.Commands
{
    public record StopWebContentBlockerOnRemotelyStoppedCommand : IRequest<Result>;
}
