/*
 * Sends the restricted-mode flag and the available domain to the service when one of three
 * published events arrives. A no-borders change sends only the flag carried by the event, and a
 * default-domain change resends the domain read from settings. When the VPN service becomes
 * connected, both are resent: the flag is read from settings first, then the domain is sent. Every
 * handler that sends anything does so while holding one shared AsyncLock, so updates triggered by
 * different events run one after another rather than concurrently.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Application.Events;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Resiliency;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Infrastructure.Features.RestrictedMode.Clients;
using Calvelix.ServiceContracts.RestrictedMode.Models;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Features.RestrictedMode.Managers;

public class RestrictedModeSynchronizationManager :
    IHandle<OnNoBordersStatusChanged>,
    IHandle<DefaultDomainAvailabilityChanged>,
    IHandle<VpnServiceAvailabilityChanged>
{
    private readonly IRestrictedModeClient _restrictedModeClient;
    private readonly IRestrictedModeSettings _settingsStorage;
    /// <summary>
    /// All three handlers share this lock. Each handler holds it until it returns, and it is
    /// released when the value returned by LockAsync is disposed.
    /// </summary>
    private readonly AsyncLock _asyncLock = new AsyncLock();
    
    public RestrictedModeSynchronizationManager(
        IRestrictedModeClient restrictedModeClient,
        IRestrictedModeSettings settingsStorage)
    {
        _restrictedModeClient = restrictedModeClient;
        _settingsStorage = settingsStorage;
    }

    public async Task HandleAsync(DefaultDomainAvailabilityChanged message, CancellationToken cancellationToken)
    {
        using var _ = await _asyncLock.LockAsync();
        await UpdateAvailableDomain();
    }

    public async Task HandleAsync(OnNoBordersStatusChanged message, CancellationToken cancellationToken)
    {
        using var _ = await _asyncLock.LockAsync();
        await UpdateRestrictedMode(new RestrictedModeUpdateModel()
        {
            IsNoBordersEnabled = message.IsOn
        });
    }

    public async Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // A disconnect notification sends nothing. It returns before taking the lock, so it never
        // waits behind an update that is in progress.
        if (!message.IsConnected)
        {
            return;
        }

        using var _ = await _asyncLock.LockAsync();
        var restrictedModeUpdateModel = new RestrictedModeUpdateModel
        {
            IsNoBordersEnabled = await _settingsStorage.GetIsRestrictionModeCheckEnabled()
        };
        // The mode is sent before the domain, and both calls happen under the same lock, so an
        // update from another handler cannot run between them.
        await UpdateRestrictedMode(restrictedModeUpdateModel);
        await UpdateAvailableDomain();
    }
    
    private async Task UpdateRestrictedMode(RestrictedModeUpdateModel restrictedMode)
    {
        await _restrictedModeClient.UpdateRestrictedMode(restrictedMode);
    }

    private async Task UpdateAvailableDomain()
    {
        var availableDomains = await _settingsStorage.GetAvailableDomain();
        // When no domain is stored, no call is made for it. In the reconnect path the mode update
        // has already been sent by this point.
        if (availableDomains is null)
        {
            return;
        }

        // Map copies only HostName, IsProxy and Url into the contract model.
        await _restrictedModeClient.UpdateAvailableDomain(Map(availableDomains));
    }
    
    private static AvailableDomainUpdateModel Map(AvailableDomain availableDomain)
    {
        return new AvailableDomainUpdateModel()
        {
            HostName = availableDomain.HostName,
            IsProxy = availableDomain.IsProxy,
            Url = availableDomain.Url
        };
    }
}
