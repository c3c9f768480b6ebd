/*
 * Fetches external user data such as location, ISP, IP and restriction flags from a provider and
 * republishes it as an ExternalUserDataChanged event on the event aggregator. The event is tagged
 * with the VPN connection that was active when the check began. The two public entry points differ
 * only in the retry count they pass to the provider: the configured count, or zero. A failed fetch
 * publishes nothing.
 */
using Caliburn.Micro;
using FluentResults;
using Calvelix.Domain.ExternalUserData.Events;
using Calvelix.Domain.VPN.Session;

namespace Calvelix.Domain.ExternalUserData;

public class ExternalUserDataNotifier : IExternalUserDataNotifier
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IExternalUserDataProvider _externalUserDataProvider;
    private readonly IActiveVpnConnectionProvider _activeVpnConnectionProvider;
    private readonly ExternalUserDataOptions _options;

    public ExternalUserDataNotifier(IEventAggregator eventAggregator, IExternalUserDataProvider externalUser, IActiveVpnConnectionProvider activeVpnConnectionProvider, ExternalUserDataOptions options)
    {
        _eventAggregator = eventAggregator;
        _externalUserDataProvider = externalUser;
        _activeVpnConnectionProvider = activeVpnConnectionProvider;
        _options = options;
    }

    public async Task CheckExternalUserDataWithRetries()
    {
        await CheckExternalUserDataWithRetries(_options.RetriesCount);
    }

    public async Task CheckExternalUserData()
    {
        await CheckExternalUserDataWithRetries(0);
    }

    private async Task CheckExternalUserDataWithRetries(int retries)
    {
        // Read before the awaited fetch, so the event names the connection active at the start of
        // the check, not when the data arrives.
        var activeConnection = _activeVpnConnectionProvider.GetActiveConnection();
        // Null when no connection is active.
        Guid? activeVpnConnectionId = activeConnection.HasValue ? activeConnection.Value.ConnectionId : null;

        var result = await _externalUserDataProvider.GetExternalUserData(retries);

        // On failure no event is sent, so subscribers receive nothing for this check.
        if (result.IsFailed)
            return;

        var message = ToExternalUserDataChanged(activeVpnConnectionId, result.Value);

        // Handlers run on the calling thread and are awaited before this method completes.
        await _eventAggregator.PublishOnCurrentThreadAsync(message);
    }

    /// <summary>
    /// Copies each field one to one; a field added to ExternalUserDataInfo reaches subscribers only
    /// if it is also mapped here.
    /// </summary>
    private static ExternalUserDataChanged ToExternalUserDataChanged(Guid? vpnConnectionId, ExternalUserDataInfo info)
    {
        return new ExternalUserDataChanged
        {
            CountryCode = info.CountryCode,
            City = info.City,
            Country = info.Country,
            Isp = info.Isp,
            IsRestricted = info.IsRestricted,
            Ip = info.Ip,
            IsTorrentFriendly = info.IsTorrentFriendly,
            Region = info.Region,
            Secured = info.Secured,
            VpnConnectionId = vpnConnectionId
        };
    }
}
