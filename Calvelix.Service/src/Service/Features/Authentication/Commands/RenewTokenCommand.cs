/*
 * Request that hands over the current auth token; its handler returns the new token as a string.
 */
namespace Calvelix.Service.Features.Authentication.Commands;


public record RenewTokenCommand : IRequest<string>
{
    public required string CurrentAuthToken { get; init; }
}
