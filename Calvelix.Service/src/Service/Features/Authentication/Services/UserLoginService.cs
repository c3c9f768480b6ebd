/*
 * Keeps the persisted auth and renew tokens in step with the rest of the app by writing to the
 * repository and then publishing events. Login and UpdateLoginTokens both store the tokens and
 * announce TokensChanged. Login also announces UserLoggedIn. Logout deletes the data, announces
 * cleared tokens, and then announces UserLoggedOut.
 */
using Calvelix.Messaging;
using Calvelix.Service.Features.Authentication.Events;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.Authentication;

namespace Calvelix.Service.Features.Authentication.Services;

public class UserLoginService : IUserLoginService
{
    private readonly IAuthenticationDataRepository _authDataRepository;
    private readonly IEventAggregator _eventAggregator;

    public UserLoginService(IAuthenticationDataRepository authDataRepository, IEventAggregator eventAggregator)
    {
        _authDataRepository = authDataRepository;
        _eventAggregator = eventAggregator;
    }
    public async Task Login(string authToken, string renewToken)
    {
        // Only Login rejects empty tokens; UpdateLoginTokens stores whatever it receives.
        if (string.IsNullOrEmpty(authToken) || string.IsNullOrEmpty(renewToken))
        {
            throw new ArgumentException("Tokens cannot be null or empty");
        }

        await UpdateLoginTokens(authToken, renewToken);
        await _eventAggregator.PublishAsync(new UserLoggedIn());
    }

    public async Task Logout()
    {
        // Data is deleted before any event, so subscribers that query the repository find no
        // token.
        await _authDataRepository.DeleteAuthData();
        await _eventAggregator.PublishAsync(new TokensChanged { AuthToken = null, RenewToken = null });
        await _eventAggregator.PublishAsync(new UserLoggedOut());
    }

    public async Task UpdateLoginTokens(string authToken, string renewToken)
    {
        await UpdateTokens(authToken, renewToken);
    }

    private async Task UpdateTokens(string authToken, string renewToken)
    {
        // The repository is written before the event, so TokensChanged subscribers that read
        // storage see the new tokens.
        await _authDataRepository.UpdateTokens(authToken, renewToken);
        await _eventAggregator.PublishAsync(new TokensChanged() { AuthToken = authToken, RenewToken = renewToken });
    }
}
