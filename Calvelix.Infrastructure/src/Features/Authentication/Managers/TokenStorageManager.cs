using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Settings;
using Calvelix.ServiceContracts.Authentication.Events;

namespace Calvelix.Infrastructure.Features.Authentication.Managers;

/// <summary>
/// Stores the authentication token that the service renewed on its own.
/// </summary>
public class TokenStorageManager : IHandle<AuthTokenChanged>
{
    private readonly ISettingsStorage _settingsStorage;

    public TokenStorageManager(ISettingsStorage settingsStorage)
    {
        _settingsStorage = settingsStorage;
    }

    public async Task HandleAsync(AuthTokenChanged message, CancellationToken cancellationToken)
    {
        // Keeps the stored copy current, since AuthTokenProvider returns a stored token without
        // asking the service.
        await _settingsStorage.SaveAuthToken(message.Token);
    }
}
