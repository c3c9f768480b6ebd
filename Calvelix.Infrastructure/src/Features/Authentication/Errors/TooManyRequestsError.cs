/*
 * A fixed-message error that login mapping returns for too many attempts.
 */
using FluentResults;

namespace Calvelix.Infrastructure.Features.Authentication.Errors;

public class TooManyRequestsError : Error
{
	public TooManyRequestsError() : base("TooManyRequestsError") { }
}
