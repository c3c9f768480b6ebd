/*
 * Request that logs in with one authentication hash string and gets a LoginResult back.
 */
namespace Calvelix.Service.Features.Authentication.Commands;

public record LoginWithHashCommand : IRequest<Results.LoginResult>
{
    public required string AuthenticationHash { get; init; }
}
