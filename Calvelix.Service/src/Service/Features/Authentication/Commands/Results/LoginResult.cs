/*
 * Login outcome; every property is required, so tokens and error must be given, even as null.
 */
using Calvelix.ServiceContracts.Authentication.Models;

namespace Calvelix.Service.Features.Authentication.Commands.Results;

public record LoginResult
{
	public required string? AuthToken { get; init; }
	public required string? RenewToken { get; init; }

	public required LoginError? Error { get; init; }
}
