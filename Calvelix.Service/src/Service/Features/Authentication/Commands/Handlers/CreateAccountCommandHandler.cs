/*
 * Creates an account from a registration token through the authorization client. On success, the
 * returned token pair is handed to the login service so the user is signed in. On failure, the
 * first error message is logged and raised as an external-authentication exception.
 */
using FluentResults;
using MediatR;
using NLog;
using Calvelix.API.Clients;
using Calvelix.Service.Features.Authentication.External.Exceptions;
using Calvelix.Service.Features.Authentication.Services;
using Calvelix.ServiceContracts.Authentication.Models;
using Calvelix.Utilities;
using System.Linq;

namespace Calvelix.Service.Features.Authentication.Commands.Handlers
{
	public class CreateAccountCommandHandler : IRequestHandler<CreateAccountCommand>
	{
		private readonly IAuthorizationClient _authorizationClient;
		private readonly IUserLoginService _userLoginService;
		private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

		public CreateAccountCommandHandler(IAuthorizationClient authorizationClient, IUserLoginService userLoginService)
		{
			_authorizationClient = authorizationClient;
			_userLoginService = userLoginService;
		}

		public async Task Handle(CreateAccountCommand request, CancellationToken cancellationToken)
		{
			Result<API.Http.Handlers.AuthenticationTokenPair> result = await _authorizationClient.CreateAccount(request.RegistrationToken, cancellationToken);
			await result.OnSuccessAsync(Login);
			result.OnFailure(errors =>
			{
				// FirstOrDefault yields null for an empty error list, so the log line and the
				// exception then carry no message text.
				string? errorMessage = errors.FirstOrDefault()?.Message;
				_logger.Error("Failed to create account. " + errorMessage);
				throw new ExternalAuthenticationException(ExternalLoginError.Unknown, errorMessage);
			});
		}

		/// <summary>
		/// Both tokens are taken with the null-forgiving operator, so a successful creation is
		/// expected to return a token and a renew token.
		/// </summary>
		private async Task Login(API.Http.Handlers.AuthenticationTokenPair tokens) => await _userLoginService.Login(tokens.Token!, tokens.RenewToken!);
	}
}
