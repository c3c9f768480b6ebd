/*
 * Mirrors application events into the analytics dimension cache. Each HandleAsync overload takes
 * one event type, as delivered by a Caliburn.Micro event aggregator, and passes the relevant value
 * to a matching update method on the injected IDimensionsCache. The class keeps no state of its
 * own beyond that cache. Only the external-user-data handler awaits the cache; every other handler
 * calls it synchronously and returns a completed task.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.ExternalUserData;
using Calvelix.Domain.ExternalUserData.Events;
using Calvelix.Domain.Features.KillSwitch.Events;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.VPN.Events;

namespace Calvelix.Common.Analytics.Managers;

/// <summary>
/// These fifteen IHandle interfaces decide which events reach this class. Handling a new event
/// needs both an interface entry here and a matching HandleAsync overload.
/// </summary>
public class DimensionCacheAggregationManager :
    IHandle<TicketsSentNumberChanged>,
    IHandle<StartWithOsChanged>,
    IHandle<ReferralLinkCopyNumberChanged>,
    IHandle<ExternalUserDataChanged>,
    IHandle<UserLoggedIn>,
    IHandle<UserLoggedOut>,
    IHandle<LocalNetworkVisibilityChanged>,
    IHandle<KillSwitchToggled>,
    IHandle<TrustedNetworksChanged>,
    IHandle<VpnProtocolChanged>,
    IHandle<OnNoBordersStatusChanged>,
    IHandle<OptimalLocationTypeChanged>,
    IHandle<ListenIpRotatorChanged>,
    IHandle<ExperimentsChanged>,
    IHandle<ExitLocationStateChanged>
{
    private readonly IDimensionsCache _dimensionsCache;

    public DimensionCacheAggregationManager(IDimensionsCache dimensionsCache)
    {
        _dimensionsCache = dimensionsCache;
    }

    public Task HandleAsync(ExitLocationStateChanged message, CancellationToken cancellationToken)
    {
        // The exit location and its state are passed together, so the multi-hop dimensions are
        // updated from one event.
        _dimensionsCache.UpdateMultiHopCustomDimensions(message.Location, message.State);
        return Task.CompletedTask;
    }
    public Task HandleAsync(ExperimentsChanged message, CancellationToken cancellationToken)
    {
        _dimensionsCache.UpdateExperiments(message.Experiments);
        return Task.CompletedTask;
    }

    public async Task HandleAsync(ExternalUserDataChanged message, CancellationToken cancellationToken)
    {
        // Copies the event's nine fields into an ExternalUserDataInfo. The arguments are
        // positional, so their order must match the constructor's parameter order, or values land
        // in the wrong fields.
        var data = new ExternalUserDataInfo(
            message.Ip,
            message.City,
            message.CountryCode,
            message.Region,
            message.IsTorrentFriendly,
            message.Secured,
            message.Isp,
            message.IsRestricted,
            message.Country);

        // Because this call is awaited, the returned task completes only after the cache update
        // does, and any exception from that update reaches the caller of HandleAsync.
        await _dimensionsCache.UpdateExternalUserData(data);
    }

    public Task HandleAsync(KillSwitchToggled message, CancellationToken cancellationToken)
    {
        _dimensionsCache.UpdateKillSwitchStatus(message.IsOn);
        return Task.CompletedTask;
    }

    public Task HandleAsync(ListenIpRotatorChanged message, CancellationToken cancellationToken)
    {
        _dimensionsCache.UpdateIpRotatorStatus(message.IsOn);
        return Task.CompletedTask;
    }

    public Task HandleAsync(LocalNetworkVisibilityChanged message, CancellationToken cancellationToken)
    {
        _dimensionsCache.UpdateLocalNetworkVisibility(message.IsVisible);
        return Task.CompletedTask;
    }

    public Task HandleAsync(OnNoBordersStatusChanged message, CancellationToken cancellationToken)
    {
        // The no-borders flag is recorded as the restriction-mode status.
        _dimensionsCache.UpdateRestrictionModeStatus(message.IsOn);
        return Task.CompletedTask;
    }

    public Task HandleAsync(OptimalLocationTypeChanged message, CancellationToken cancellationToken)
    {
        _dimensionsCache.UpdateOptimalLocationType(message.OptimalType);
        return Task.CompletedTask;
    }

    public Task HandleAsync(ReferralLinkCopyNumberChanged message, CancellationToken cancellationToken)
    {
        _dimensionsCache.UpdateNumberOfReferralLinkCopies(message.Times);
        return Task.CompletedTask;
    }

    public Task HandleAsync(StartWithOsChanged message, CancellationToken cancellationToken)
    {
        _dimensionsCache.UpdateStartWithOs(message.IsAutoStartOn);
        return Task.CompletedTask;
    }

    public Task HandleAsync(TicketsSentNumberChanged message, CancellationToken cancellationToken)
    {
        _dimensionsCache.UpdateNumberOfTicketsSent(message.Number);
        return Task.CompletedTask;
    }

    public Task HandleAsync(TrustedNetworksChanged message, CancellationToken cancellationToken)
    {
        // Only the count of the new trusted networks is stored, not the networks themselves. For
        // example, an event carrying three networks stores 3.
        _dimensionsCache.UpdateTrustedNetworksCount(message.NewTrustedNetworks.Count);
        return Task.CompletedTask;
    }

    public Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        // The logged-in user object is passed to the cache whole.
        _dimensionsCache.UpdateUser(message.User);
        return Task.CompletedTask;
    }

    public Task HandleAsync(UserLoggedOut message, CancellationToken cancellationToken)
    {
        // A logout event carries no user, so the cache is cleared instead of updated.
        _dimensionsCache.ClearUser();
        return Task.CompletedTask;
    }

    public Task HandleAsync(VpnProtocolChanged message, CancellationToken cancellationToken)
    {
        // The protocol from the event is passed through unchanged.
        _dimensionsCache.UpdateProtocol(message.Protocol);
        return Task.CompletedTask;
    }
}
