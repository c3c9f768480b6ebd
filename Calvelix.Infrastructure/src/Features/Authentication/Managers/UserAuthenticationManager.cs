/*
 * Signs users in by credentials or hash, and loads, caches and clears the user's account details.
 * A login runs in two steps. The hub result's transport errors are mapped first, and then an Error
 * field inside a successful response is mapped, so only a clean response triggers a user fetch.
 * Each successful fetch from the API is saved to settings storage. GetUserDetails falls back to
 * that saved copy when the API or the domain layer throws. Errors come back as Results or Options,
 * except from FetchUserDataFromApi, which lets exceptions escape.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Caliburn.Micro;

using FluentResults;

using NLog;
using LogManager = NLog.LogManager;

using Calvelix.API.Clients;
using Calvelix.Communication.Internal.Client.Exceptions;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Features.Authentication.Clients;
using Calvelix.Infrastructure.Features.Authentication.Errors;
using Calvelix.Infrastructure.Features.Authentication.Mappers;
using Calvelix.Infrastructure.Features.Authentication.Providers;
using Calvelix.ServiceContracts.Authentication.Responses;
using Calvelix.Utilities.Functional;

using ApiExceptionHelper = Calvelix.API.Http.Handlers.ExceptionHelper;

namespace Calvelix.Infrastructure.Features.Authentication.Managers;

public class UserAuthenticationManager : IUserAuthenticationManager
{
	private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

	private readonly IAuthenticationClient _authenticationClient;
	private readonly IAuthorizationClient _authorizationClient;
	private readonly ISettingsStorage _settingsStorage;
	private readonly IUserClient _userClient;
	private readonly IAuthTokenProvider _tokenProvider;
	private readonly IEventAggregator _eventAggregator;

	public UserAuthenticationManager(
		IAuthenticationClient authenticationClient,
		IAuthorizationClient authorizationClient,
		IUserClient userClient,
		ISettingsStorage settingsStorage,
		IAuthTokenProvider tokenProvider,
		IEventAggregator eventAggregator)
	{
		_authenticationClient = authenticationClient;
		_settingsStorage = settingsStorage;
		_userClient = userClient;
		_authorizationClient = authorizationClient;
		_tokenProvider = tokenProvider;
		_eventAggregator = eventAggregator;
	}

	public async Task<Result<User>> Login(LoginCredentials loginCredentials)
	{
		Result<LoginResponse> loginResult =
			await _authenticationClient.LoginWithCredentials(loginCredentials.Username, loginCredentials.Password);

		return await HandleTokenPairResult(loginResult);
	}

	public async Task<Result<User>> Login(string authenticationHash)
	{
		Result<LoginResponse> loginResult = await _authenticationClient.LoginWithHash(authenticationHash);

		return await HandleTokenPairResult(loginResult);
	}

	/// <summary>
	/// A failed call is logged with its first message and reported as false. Otherwise the result
	/// is true.
	/// </summary>
	public async Task<bool> VerifyTwoFactorAuthentication(Tokens tokens, string code)
	{
		Result<bool> verify = await _authenticationClient.VerifyTwoFactorAuthentication(tokens.AuthenticationToken, tokens.RenewalToken, code);
		if (verify.IsFailed)
		{
			_logger.Error("Failed to verify two factor authentication with message: '{Error}'",
				verify.Errors.FirstOrDefault()?.Message);
		}

		return verify.IsSuccess;
	}

	/// <summary>
	/// There are three outcomes: the hash, null when the response or its hash is missing, and an
	/// empty string when the API threw one of its own exceptions. Other exceptions propagate.
	/// </summary>
	public async Task<string?> GetAuthorizationHash(CancellationToken cancellationToken)
	{
		try
		{
			return (await _authorizationClient.PostAuthorizationHash(cancellationToken))?.Hash;
		}
		catch (Exception ex) when (ApiExceptionHelper.IsApiException(ex))
		{
			_logger.Info(ex, "Couldn't get authorization hash");
			return string.Empty;
		}
	}

	public async Task Logout()
	{
		// Local data is cleared before the hub logout, and the hub's Result is ignored, so storage
		// is cleared even if the server call fails.
		await _settingsStorage.ClearUserData();
		await _authenticationClient.Logout();
	}

	public async Task<Option<User>> GetUserDetails()
	{
		// Without a stored token, no API call is made and no cached user is returned.
		Option<string> authTokenOption = await _tokenProvider.GetAuthToken();
		if (!authTokenOption.HasValue)
		{
			return Option<User>.None;
		}

		// An API that cannot be reached fails with the API's own exceptions: the stored user is
		// read back then as well.
		try
		{
			return await FetchUserDataFromApi();
		}
		catch (Exception ex) when (ex is DomainException || ApiExceptionHelper.IsApiException(ex))
		{
			return await _settingsStorage.GetUser();
		}
	}

	public async Task<User> FetchUserDataFromApi()
	{
		// The thirty-second limit covers only the API request. Saving to storage is not bound by
		// it.
		using var cancellationToken = new CancellationTokenSource(TimeSpan.FromSeconds(30));
		API.Models.User user = await _userClient.GetUser(cancellationToken.Token);

		var userData = user.ToDomain();

		// This saved copy is what GetUserDetails returns when a later fetch throws.
		await _settingsStorage.SaveUser(userData);

		return userData;
	}

	private async Task<Result<User>> HandleTokenPairResult(Result<LoginResponse> loginResult)
	{
		if (loginResult.IsFailed)
		{
			_logger.Error(
				$"Login failed with message: '{loginResult.Errors.FirstOrDefault()?.Message}'");
		}

		// Transport errors are mapped first. Bind then runs only for a successful result, so a
		// failed login never fetches user data.
		return await loginResult.MapErrors(MapLoginError)
			.Bind(GetUserDetails);
	}

	/// <summary>
	/// A response can arrive as a successful Result and still report a login error. Only one
	/// without an error goes on to fetch the user.
	/// </summary>
	private async Task<Result<User>> GetUserDetails(LoginResponse loginResponse)
	{
		if (loginResponse.Error.HasValue)
		{
			IError error = MapToApiError(loginResponse);
			_logger.Error(
				$"Login failed with message: '{error.Message}'");

			return Result.Fail<User>(error);
		}

		return await FetchUserDataFromApi();
	}

	/// <summary>
	/// In the two-factor case the response must carry both tokens, because the null-forgiving
	/// operators pass null straight into the error. Unlisted values become a generic error.
	/// </summary>
	private static IError MapToApiError(LoginResponse loginResponse) => loginResponse.Error switch
	{
		ServiceContracts.Authentication.Models.LoginError.TwoFactorAuthenticationRequired =>
			new TwoFactorAuthRequiredError(loginResponse.AuthToken!, loginResponse.RenewToken!),
		ServiceContracts.Authentication.Models.LoginError.TooManyAttempts => new TooManyRequestsError(),
		ServiceContracts.Authentication.Models.LoginError.NetworkUnreachable => new Calvelix.API.Errors.NetworkUnreachableError(),
		_ => new Error("Unknown error on login"),
	};

	/// <summary>
	/// A transport failure that is not ServiceUnavailable comes back as NetworkUnreachableError.
	/// That is the same type a NetworkUnreachable response produces, so callers handle both the
	/// same way.
	/// </summary>
	private static IError MapLoginError(IError error)
	{
		if (error is ExceptionalError { Exception: ServiceUnavailableException })
		{
			return error;
		}

		return new Calvelix.API.Errors.NetworkUnreachableError();
	}
}
