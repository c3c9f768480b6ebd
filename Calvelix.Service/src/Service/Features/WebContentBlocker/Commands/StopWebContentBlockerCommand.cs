/*
 * Payload-free MediatR request whose handler answers with a FluentResults Result reporting success
 * or failure.
 */
using FluentResults;
using MediatR;

namespace Calvelix.Service.Features.WebContentBlocker.Commands
{
    public record StopWebContentBlockerCommand : IRequest<Result>;
}
