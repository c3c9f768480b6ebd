/*
 * Forwards each account operation to the authentication hub of the shared connection. Get is used
 * where a value comes back, and Invoke where only success or failure matters. Errors come back as
 * Results from the hub call and are not turned into exceptions here.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.API.Errors;
using Calvelix.Communication.Internal.Client.Exceptions;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.Authentication.Responses;

namespace Calvelix.Infrastructure.Features.Authentication.Clients;

public class AuthenticationClient : IAuthenticationClient
{
	private readonly IVpnHubConnection _vpnHubConnection;

	public AuthenticationClient(IVpnHubConnection vpnHubConnection)
	{
		_vpnHubConnection = vpnHubConnection;
	}

	public async Task<Result<LoginResponse>> LoginWithCredentials(string username, string password)
	{
		// Like most calls here, this one uses CancellationToken.None, so it waits for as long as
		// the hub connection allows.
		return await _vpnHubConnection.AuthenticationHub.Get(h => h.LoginWithCredentials(username, password), CancellationToken.None);
	}

	public async Task<Result<LoginResponse>> LoginWithHash(string authenticationHash)
	{
		return await _vpnHubConnection.AuthenticationHub.Get(h => h.LoginWithHash(authenticationHash), CancellationToken.None);
	}

	public async Task<Result<bool>> VerifyTwoFactorAuthentication(string authToken, string renewalToken, string code)
	{
		return await _vpnHubConnection.AuthenticationHub.Get(h => h.VerifyTwoFactorAuthentication(authToken, renewalToken, code), CancellationToken.None);
	}

	public async Task<Result<string>> RenewToken(string currentToken)
	{
		return await _vpnHubConnection.AuthenticationHub.Get(h => h.RenewToken(currentToken), CancellationToken.None);
	}

	public async Task<Result> Logout()
	{
		// Logout only reports success or failure, and leaves clearing local data to the caller.
		return await _vpnHubConnection.AuthenticationHub.Invoke(h => h.Logout(), CancellationToken.None);
	}

	public async Task<Result<string>> GetAuthToken()
	{
		// GetAuthToken is the only call here with a deadline. After five seconds the token fires,
		// and the source is disposed once the awaited call has finished.
		using var cancellationSource = new CancellationTokenSource();
		cancellationSource.CancelAfter(TimeSpan.FromSeconds(5));
		return await _vpnHubConnection.AuthenticationHub.Get(h => h.GetAuthToken(), cancellationSource.Token);
	}

	public async Task<Result<ChangePasswordResponse>> ChangePassword(string oldPassword, string newPassword)
	{
		return await _vpnHubConnection.AuthenticationHub.Get(h => h.ChangePassword(oldPassword, newPassword), CancellationToken.None);
	}

	public async Task<Result> SynchronizeTokens(string authToken, string renewToken)
	{
		return await _vpnHubConnection.AuthenticationHub.Invoke(h => h.SynchronizeTokens(authToken, renewToken), CancellationToken.None);
	}
}
