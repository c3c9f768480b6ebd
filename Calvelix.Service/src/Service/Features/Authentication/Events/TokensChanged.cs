/*
 * Event that carries a new pair of tokens: an auth token and a renew token.
 */
namespace Calvelix.Service.Features.Authentication.Events;

public record TokensChanged : IEvent
{
    public required string AuthToken { get; init; }
    public required string RenewToken { get; init; }
}
