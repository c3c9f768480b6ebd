using Calvelix.Service.Features.Authentication.External.AuthenticationDataProviders;

namespace Calvelix.Service.Features.Authentication.External.Authenticators;

/// <summary>
/// Runs one external login at a time; Cancel ends the one that runs.
/// </summary>
public interface IExternalAuthenticator
{
    Task Authenticate(IExternalAuthenticationDataProvider dataProvider);

    Task Cancel();
}
