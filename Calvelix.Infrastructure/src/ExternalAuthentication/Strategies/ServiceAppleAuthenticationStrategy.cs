/*
 * Runs the Apple login for the shared external-login flow, which turns its outcome into
 * exceptions.
 */
using System.Threading.Tasks;
using FluentResults;
using Calvelix.Infrastructure.Features.Authentication.Clients;
using Calvelix.ServiceContracts.Authentication.Responses;

namespace Calvelix.Infrastructure.ExternalAuthentication.Strategies;

public class ServiceAppleAuthenticationStrategy : ServiceExternalAuthenticationStrategyBase
{
	private readonly IExternalAuthenticationClient _client;
	public ServiceAppleAuthenticationStrategy(IExternalAuthenticationClient client) : base(client)
	{
		// The base class keeps its copy of the client private, so this subclass holds its own
		// reference to the same instance.
		_client = client;
	}

	protected override async Task<Result<ExternalLoginResponse>> ExecuteLogin()
	{
		return await _client.LoginWithApple();
	}
}
