/*
 * Request to check a two-factor code alongside an auth and renew token, answered with a bool.
 */
using MediatR;

namespace Calvelix.Service.Features.Authentication.Commands;


public record VerifyTwoFactorAuthenticationCommand : IRequest<bool>
{
	public string? AuthToken { get; init; }
	public string? RenewToken { get; init; }

	public string? Code { get; init; }
};
