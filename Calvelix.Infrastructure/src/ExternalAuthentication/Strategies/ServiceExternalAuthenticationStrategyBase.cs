/*
 * Drives an external login and turns every kind of failure into an exception, so a normal return
 * from Authenticate means the login succeeded. A subclass supplies only ExecuteLogin, the
 * provider-specific hub call. Failure can arrive in two ways. Either the call itself fails as a
 * Result error, which is mapped by CreateExceptionFromFailure, or the call succeeds but the
 * response carries an Error value, which is mapped by MapToException. Cancel and CreateAccount go
 * straight to the client and share no state with a running login.
 */
using FluentResults;
using NLog;
using Calvelix.API.Errors;
using Calvelix.Communication.Internal.Client.Exceptions;
using Calvelix.Domain.Errors;
using Calvelix.Domain.ExternalAuthentication;
using Calvelix.Infrastructure.Features.Authentication.Clients;
using Calvelix.ServiceContracts.Authentication.Models;
using Calvelix.ServiceContracts.Authentication.Responses;
using Calvelix.Utilities;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.ExternalAuthentication.Strategies;

public abstract class ServiceExternalAuthenticationStrategyBase : IExternalAuthentication
{
	private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

	private readonly IExternalAuthenticationClient _externalAuthClient;

	/// <summary>
	/// Each provider strategy implements this as a single call on the external authentication
	/// client.
	/// </summary>
	protected abstract Task<Result<ExternalLoginResponse>> ExecuteLogin();

	protected ServiceExternalAuthenticationStrategyBase(IExternalAuthenticationClient externalAuthClient)
	{
		_externalAuthClient = externalAuthClient;
	}

	/// <summary>
	/// The returned task's Result is not inspected, so a failed cancel request raises nothing here.
	/// </summary>
	public Task Cancel()
	{
		return _externalAuthClient.CancelExternalLogin();
	}

	public async Task Authenticate()
	{
		// A failed call is turned into an exception first. A response that carries an error is
		// checked only after that.
		Result<ExternalLoginResponse> result = await ExecuteLogin();
		// Only the first error decides the exception. With no errors at all, null falls through to
		// ExternalLoginUnknown.
		result.OnFailure(r => throw CreateExceptionFromFailure(r.FirstOrDefault()));
		// This line is reached only when the failure callback did not throw, so the result holds a
		// value.
		ExternalLoginResponse response = result.Value;
		// A login the user cancelled takes this path too, and comes out as
		// OperationCanceledException.
		if (response.Error.HasValue)
		{
			throw MapToException(response);
		}
	}

	public async Task CreateAccount(string registrationToken)
	{
		Result result = await _externalAuthClient.CreateAccount(registrationToken);
		// Any failure is logged without its error details and reported as the single
		// ExternalCreateAccountFailed type.
		result.OnFailure(() =>
			{
				_logger.Error("Failed to create account");
				throw new DomainException(DomainExceptionTypes.ExternalCreateAccountFailed);
			});
	}

	/// <summary>
	/// Cancelled becomes OperationCanceledException rather than a DomainException. The two-factor
	/// case carries the tokens needed to continue, and the account-creation case the e-mail and the
	/// registration token (in the order the login screen reads them).
	/// </summary>
	private static Exception MapToException(ExternalLoginResponse? response) => response?.Error switch
	{
		ExternalLoginError.Cancelled => new OperationCanceledException(),
		ExternalLoginError.TwoFactorAuthenticationRequired => new DomainException(
			DomainExceptionTypes.TwoFactorAuthenticationRequired, response?.AuthToken, response?.RenewToken),
		ExternalLoginError.TooMannyAttempts => new DomainException(DomainExceptionTypes.ApiTooManyRequests),
		ExternalLoginError.BadRequest => new DomainException(DomainExceptionTypes.BadRequest),
		ExternalLoginError.UserNotFound => new DomainException(DomainExceptionTypes.UserNotFound),
		ExternalLoginError.LockIssue => new DomainException(DomainExceptionTypes.LockIssue),
		ExternalLoginError.ExternalAuthenticationProviderException => new DomainException(
			DomainExceptionTypes.ExternalAuthenticationProviderException),
		ExternalLoginError.CreateAccountUserNotFound => new DomainException(
			DomainExceptionTypes.CreateAccountUserNotFound, response?.UserEmail, response?.RegistrationToken),
		ExternalLoginError.ApiException => new DomainException(DomainExceptionTypes.ApiException),
		ExternalLoginError.NoLoginCode => new DomainException(DomainExceptionTypes.NoLoginCode),
		ExternalLoginError.StateMismatch => new DomainException(DomainExceptionTypes.StateMismatch),
		_ => new DomainException(DomainExceptionTypes.ExternalLoginUnknown),
	};

	/// <summary>
	/// Only an ExceptionalError that wraps ServiceUnavailableException becomes ServiceUnavailable.
	/// A plain error, another exception type, or null all become ExternalLoginUnknown.
	/// </summary>
	private static Exception CreateExceptionFromFailure(IError? error)
	{
		return error switch
		{
			ExceptionalError { Exception: ServiceUnavailableException } =>
				new DomainException(DomainExceptionTypes.ServiceUnavailable),
			_ => new DomainException(DomainExceptionTypes.ExternalLoginUnknown),
		};
	}
}
