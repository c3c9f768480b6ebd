/*
 * MediatR request that carries deep-link arguments and returns a FluentResults Result.
 */
using FluentResults;
using MediatR;

namespace Calvelix.Common.DeepLinks.Commands;

public record RunDeepLinkCommand : IRequest<Result>
{
    public required string[] Arguments { get; init; }
}
