/*
 * Holds an external login outcome: optional tokens, user email and registration token, plus an
 * Error that must always be set, even if null.
 */
using Calvelix.ServiceContracts.Authentication.Models;

namespace Calvelix.Service.Features.Authentication.Commands.Results;

public record ExternalLoginResult
{
	public string? AuthToken { get; init; }
	public string? RenewToken { get; init; }

	public string? UserEmail { get; init; }
	public string? RegistrationToken { get; init; }
	public required ExternalLoginError? Error { get; init; }
}
