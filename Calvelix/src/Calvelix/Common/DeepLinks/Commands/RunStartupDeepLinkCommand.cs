/*
 * MediatR request with no payload whose handler returns a FluentResults Result.
 */
using FluentResults;
using MediatR;

namespace Calvelix.Common.DeepLinks.Commands;

public record RunStartupDeepLinkCommand : IRequest<Result>;
