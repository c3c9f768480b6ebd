/*
 * Forwards external-provider logins, cancellation and account creation to the connection's
 * external authentication hub. No call takes a token. A pending provider login is stopped from
 * this side only through the separate CancelExternalLogin call, and login outcomes come back in
 * the response rather than as failed Results.
 */
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.API.Errors;
using Calvelix.Communication.Internal.Client.Exceptions;
using Calvelix.Infrastructure.ApplicationCommunication;
using Calvelix.ServiceContracts.Authentication.Responses;

namespace Calvelix.Infrastructure.Features.Authentication.Clients;

public class ExternalAuthenticationClient : IExternalAuthenticationClient
{
	private readonly IVpnHubConnection _vpnHubConnection;

	public ExternalAuthenticationClient(IVpnHubConnection vpnHubConnection)
	{
		_vpnHubConnection = vpnHubConnection;
	}

	public async Task<Result<ExternalLoginResponse>> LoginWithGoogle()
	{
		return await _vpnHubConnection.ExternalAuthenticationHub.Get(h => h.LoginWithGoogle(),
			CancellationToken.None);
	}

	public async Task<Result<ExternalLoginResponse>> LoginWithMicrosoft()
	{
		return await _vpnHubConnection.ExternalAuthenticationHub.Get(h => h.LoginWithMicrosoft(),
			CancellationToken.None);
	}

	public async Task<Result<ExternalLoginResponse>> LoginWithApple()
	{
		return await _vpnHubConnection.ExternalAuthenticationHub.Get(h => h.LoginWithApple(),
			CancellationToken.None);
	}

	public async Task<Result> CancelExternalLogin()
	{
		return await _vpnHubConnection.ExternalAuthenticationHub.Invoke(h => h.CancelExternalLogin(),
			CancellationToken.None);
	}

	public async Task<Result> CreateAccount(string registrationToken)
	{
		// The registration token is the one carried by a CreateAccountUserNotFound login response.
		return await _vpnHubConnection.ExternalAuthenticationHub.Invoke(h => h.CreateAccount(registrationToken),
			CancellationToken.None);
	}
}
