using System.Threading.Tasks;
using NLog;
using Calvelix.API.Services;
using Calvelix.Domain.Settings;
using Calvelix.Infrastructure.Features.Authentication.Clients;

namespace Calvelix.Infrastructure.Features.Authentication.Services;

/// <summary>
/// Asks the service to renew the stored authentication token and stores the renewed one. A failed
/// renewal leaves the stored token as it is.
/// </summary>
public class TokenRefreshService : ITokenRefresher
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly ISettingsStorage _settingsStorage;
    private readonly IAuthenticationClient _authenticationClient;

    public TokenRefreshService(ISettingsStorage settingsStorage, IAuthenticationClient authenticationClient)
    {
        _settingsStorage = settingsStorage;
        _authenticationClient = authenticationClient;
    }

    public async Task RefreshTokens()
    {
        var currentToken = await _settingsStorage.GetAuthToken();
        if (!currentToken.HasValue)
        {
            return;
        }

        var renewedToken = await _authenticationClient.RenewToken(currentToken.Value);
        if (renewedToken.IsFailed || string.IsNullOrEmpty(renewedToken.Value))
        {
            _logger.Warn("Token renewal failed.");
            return;
        }

        await _settingsStorage.SaveAuthToken(renewedToken.Value);
    }
}
