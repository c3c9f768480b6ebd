/*
 * Request with no result value that creates an account from a registration token given by the
 * caller.
 */
namespace Calvelix.Service.Features.Authentication.Commands;

public record CreateAccountCommand : IRequest
{
    public required string RegistrationToken { get; init; }
}
