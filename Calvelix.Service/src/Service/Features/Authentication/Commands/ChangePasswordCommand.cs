/*
 * Request that carries the current and new password and gets a ChangePasswordResponse back from
 * its handler.
 */
namespace Calvelix.Service.Features.Authentication.Commands;

public record ChangePasswordCommand : IRequest<SC.Authentication.Responses.ChangePasswordResponse>
{
    public required string OldPassword { get; init; }
    public required string NewPassword { get; init; }
}
