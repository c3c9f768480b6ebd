/*
 * Handles a password change by passing the old and new passwords to the authorization client, then
 * returns its success flag together with an error code string derived from the returned error
 * details.
 */
using MediatR;

using Calvelix.API.Clients;
using Calvelix.ServiceContracts.Authentication.Responses;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Authentication;

using System.Linq;

namespace Calvelix.Service.Features.Authentication.Commands.Handlers;

public class ChangeCredentialsCommandHandler : IRequestHandler<ChangePasswordCommand, ChangePasswordResponse>
{
	private readonly IAuthorizationClient _authorizationClient;

	public ChangeCredentialsCommandHandler(IAuthorizationClient authorizationClient, IAuthenticationDataRepository authDataRepository) =>
		_authorizationClient = authorizationClient;

	public async Task<ChangePasswordResponse> Handle(ChangePasswordCommand request, CancellationToken cancellationToken)
	{
		var (isSuccess, passwordChangeError ) = await _authorizationClient.ChangePassword(request.OldPassword!, request.NewPassword!, cancellationToken);
		// The error code comes from the error details alone. If there are no error details it is
		// UnknownError. Any entries in the password error list give
		// NewPasswordDoesNotMeetRequirements. Anything else gives CurrentPasswordIncorrect.
		var error = passwordChangeError?.Errors is null
			? "UnknownError"
			: passwordChangeError is { Errors.InnerErrors.Password.Errors: { } } && passwordChangeError.Errors.InnerErrors.Password.Errors.Any()
				? "NewPasswordDoesNotMeetRequirements"
				: "CurrentPasswordIncorrect";

		return new ChangePasswordResponse { IsSuccess = isSuccess, Error = error };
	}
}
