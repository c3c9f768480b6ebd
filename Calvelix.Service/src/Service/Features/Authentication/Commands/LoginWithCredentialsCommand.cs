/*
 * Request that carries a username and password, and whose handler returns a LoginResult.
 */
namespace Calvelix.Service.Features.Authentication.Commands;

public record LoginWithCredentialsCommand : IRequest<Results.LoginResult>
{
    public required string Username { get; init; }
    public required string Password { get; init; }
}
