/*
 * Routes Google, Microsoft and Apple login commands to one shared external authenticator, each
 * paired with its own authentication-data provider. A cancel command goes to that same
 * authenticator. All three logins go through AuthenticateWith. It returns an empty success result,
 * or turns any exception into a result through the ToResult mapper, so callers receive a result
 * object rather than an exception.
 */
using MediatR;

using Calvelix.Service.Features.Authentication.External.Authenticators;
using Calvelix.Service.Features.Authentication.Mappers;
using Calvelix.Service.Features.Authentication.External.AuthenticationDataProviders;
using Calvelix.Service.Features.Authentication.Commands.Results;

namespace Calvelix.Service.Features.Authentication.Commands.Handlers;

public class ExternalLoginCommandsHandler :
	IRequestHandler<LoginWithGoogleCommand, ExternalLoginResult>,
	IRequestHandler<LoginWithMicrosoftCommand, ExternalLoginResult>,
	IRequestHandler<LoginWithAppleCommand, ExternalLoginResult>,
	IRequestHandler<CancelExternalLoginCommand>
{
	private readonly IExternalAuthenticator _externalAuthenticator;
	private readonly IGoogleAuthenticationDataProvider _googleAuthDataProvider;
	private readonly IMicrosoftAuthenticationDataProvider _microsoftAuthDataProvider;
	private readonly IAppleAuthenticationDataProvider _appleAuthDataProvider;

	public ExternalLoginCommandsHandler(
		IExternalAuthenticator externalAuthenticator,
		IGoogleAuthenticationDataProvider googleAuthDataProvider,
		IMicrosoftAuthenticationDataProvider microsoftAuthDataProvider,
		IAppleAuthenticationDataProvider appleAuthDataProvider)
	{
		_externalAuthenticator = externalAuthenticator;
		_googleAuthDataProvider = googleAuthDataProvider;
		_microsoftAuthDataProvider = microsoftAuthDataProvider;
		_appleAuthDataProvider = appleAuthDataProvider;
	}

	/// <summary>
	/// The command carries no data, so cancellation is left entirely to the shared authenticator.
	/// </summary>
	public async Task Handle(CancelExternalLoginCommand request, CancellationToken cancellationToken) => await _externalAuthenticator.Cancel();

	public async Task<ExternalLoginResult> Handle(LoginWithAppleCommand request, CancellationToken cancellationToken) =>
		await AuthenticateWith(_appleAuthDataProvider);

	public async Task<ExternalLoginResult> Handle(LoginWithGoogleCommand request, CancellationToken cancellationToken) =>
		await AuthenticateWith(_googleAuthDataProvider);

	public async Task<ExternalLoginResult> Handle(LoginWithMicrosoftCommand request, CancellationToken cancellationToken) =>
		await AuthenticateWith(_microsoftAuthDataProvider);

	/// <summary>
	/// The provider chosen by the calling handler decides which identity service the authenticator
	/// talks to.
	/// </summary>
	private async Task<ExternalLoginResult> AuthenticateWith(IExternalAuthenticationDataProvider externalAuthDataProvider)
	{
		try
		{
			await _externalAuthenticator.Authenticate(externalAuthDataProvider);
			return CreateSuccessResult();
		}
		catch (Exception exception)
		{
			// Every exception type is caught here and converted by the ToResult extension instead
			// of propagating to the caller.
			return exception.ToResult();
		}
	}

	/// <summary>
	/// A success carries no tokens, email or registration token, and the null Error is what marks
	/// it as successful.
	/// </summary>
	private static ExternalLoginResult CreateSuccessResult() =>
		new ExternalLoginResult { AuthToken = null, RenewToken = null, UserEmail = null, RegistrationToken = null, Error = null };
}
