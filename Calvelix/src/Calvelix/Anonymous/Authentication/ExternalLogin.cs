/*
 * Lets a sign-in screen drive a third-party login. Token retrieval, cancellation and account
 * creation go to the injected external authentication strategy, and the user manager is then asked
 * to load user details. AuthenticationProvider is fixed at construction.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.ExternalAuthentication;

namespace Calvelix.Anonymous.Authentication;

public class ExternalLogin : PropertyChangedBase
{
    private readonly IExternalAuthentication _authenticationStrategy;
    private readonly IUserManager _userManager;

    public ExternalLogin(
        IExternalAuthentication authenticationStrategy,
        IUserManager userManager,
        string authenticationProvider)
    {
        _authenticationStrategy = authenticationStrategy;
        _userManager = userManager;
        AuthenticationProvider = authenticationProvider;
    }

    public string AuthenticationProvider { get; }

    public async Task Cancel()
    {
        await _authenticationStrategy.Cancel();
    }

    public async Task GetTokens()
    {
        await _authenticationStrategy.Authenticate();
    }

    public async Task CreateAccount(string registrationToken)
    {
        // The account is created first and user details are loaded only after that. If this call
        // throws, LoginUserWithTokens never runs.
        await _authenticationStrategy.CreateAccount(registrationToken);
        await LoginUserWithTokens();
    }

    public async Task LoginUserWithTokens()
    {
        await _userManager.GetUserDetails();
    }
}
