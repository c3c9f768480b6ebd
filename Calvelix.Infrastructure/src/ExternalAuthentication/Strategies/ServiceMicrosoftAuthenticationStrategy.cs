/*
 * Microsoft variant of the external authentication strategy; it passes the client to the base
 * class and implements ExecuteLogin by calling the client's Microsoft login.
 */
using System.Threading.Tasks;
using Calvelix.Infrastructure.Features.Authentication.Clients;
using Calvelix.ServiceContracts.Authentication.Responses;
using FluentResults;

namespace Calvelix.Infrastructure.ExternalAuthentication.Strategies;

/// <summary>
/// Strategy used to authenticate Microsoft users
/// </summary>
public class ServiceMicrosoftAuthenticationStrategy : ServiceExternalAuthenticationStrategyBase
{
    private readonly IExternalAuthenticationClient _client;

    public ServiceMicrosoftAuthenticationStrategy(IExternalAuthenticationClient client): base(client)
    {
        _client = client;
    }

    /// <summary>
    /// Returns the client's Result unchanged, so failures reach the base class as a failed Result
    /// rather than as an exception thrown here.
    /// </summary>
    protected override async Task<Result<ExternalLoginResponse>> ExecuteLogin() => await _client.LoginWithMicrosoft();
}
