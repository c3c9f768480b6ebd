/*
 * Request with no result value that passes an auth token and a renew token together.
 */
namespace Calvelix.Service.Features.Authentication.Commands;

public record SynchronizeTokensCommand : IRequest
{
    public required string AuthToken { get; init; }
    public required string RenewToken { get; init; }
}
