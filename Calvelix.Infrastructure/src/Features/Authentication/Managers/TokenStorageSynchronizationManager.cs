using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Application.Events;
using Calvelix.Infrastructure.Features.Authentication.Clients;

namespace Calvelix.Infrastructure.Features.Authentication.Managers;

/// <summary>
/// Hands the tokens that the app still stores (from an older version) to the service once it
/// connects; after the service took them, the app keeps no renewal token of its own, and
/// AuthTokensSynchronized has the user's details read again.
/// </summary>
public class TokenStorageSynchronizationManager : IHandle<VpnServiceAvailabilityChanged>
{
    private static readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();
    private readonly ISettingsStorage _settingsStorage;
    private readonly IAuthenticationClient _authenticationClient;
    private readonly IEventAggregator _eventAggregator;

    public TokenStorageSynchronizationManager(ISettingsStorage settingsStorage, IAuthenticationClient authenticationClient,
        IEventAggregator eventAggregator)
    {
        _settingsStorage = settingsStorage;
        _authenticationClient = authenticationClient;
        _eventAggregator = eventAggregator;
    }

    public async Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        if (!message.IsConnected)
        {
            return;
        }

        var renewToken = await _settingsStorage.GetRenewTokenForSyncPurposes();
        var authToken = await _settingsStorage.GetAuthToken();
        if (!renewToken.HasValue || !authToken.HasValue)
        {
            return;
        }

        var result = await _authenticationClient.SynchronizeTokens(authToken.Value, renewToken.Value);
        if (result.IsFailed)
        {
            _logger.Warn("Tokens were not synchronized with the service.");
            return;
        }

        await _settingsStorage.ClearRenewToken();
        await _eventAggregator.PublishOnCurrentThreadAsync(new AuthTokensSynchronized(), cancellationToken);
    }
}
