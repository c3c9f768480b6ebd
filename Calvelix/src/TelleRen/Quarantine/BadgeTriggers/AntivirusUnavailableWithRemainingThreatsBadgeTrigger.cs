/*
 * Keeps an antivirus badge trigger in step with two events: whenever available features or threats
 * change, it recomputes whether the antivirus feature is unavailable while unresolved threats
 * remain, and passes that flag to UpdateStatusTo from BadgeTriggerBase. Both handlers do the same
 * work and ignore the message and cancellation token, so the status is always re-read from the
 * availability provider and the threat store.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Threats;
using TelleRen.Threats.Events;
using Calvelix.Common.Badge.Triggers;
using Calvelix.Common.Models;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Domain.Features.FeaturesAvailability.Events;
using Calvelix.Persistence.Contracts.Application;

namespace TelleRen.Quarantine.BadgeTriggers;

public class AntivirusUnavailableWithRemainingThreatsBadgeTrigger : BadgeTriggerBase,
    IHandle<ThreatsChanged>,
    IHandle<AvailableFeaturesChanged>
{
    private readonly IFeatureAvailabilityProvider _featureAvailabilityProvider;
    private readonly IThreatsStore _threatsStore;
    /// <summary>
    /// Fixed identifier exposed through TriggerId; it is static, so every instance reports the same
    /// id.
    /// </summary>
    private static readonly Guid _triggerId = new Guid("A1B2C3D4-E5F6-7890-ABCD-EF1234567890");

    public AntivirusUnavailableWithRemainingThreatsBadgeTrigger(
        IBadgeTriggerDataRepository badgeTriggerDataRepository, 
        IFeatureAvailabilityProvider featureAvailabilityProvider,
        IThreatsStore threatsStore) : base(badgeTriggerDataRepository)
    {
        _featureAvailabilityProvider = featureAvailabilityProvider;
        _threatsStore = threatsStore;
    }
    
    public override Guid TriggerId => _triggerId;
    public override ProductType Product => ProductType.Antivirus;
    
    public async Task HandleAsync(AvailableFeaturesChanged message, CancellationToken cancellationToken)
    {
        UpdateStatusTo(await GetStatus());
    }

    public async Task HandleAsync(ThreatsChanged message, CancellationToken cancellationToken)
    {
        UpdateStatusTo(await GetStatus());
    }

    protected async Task<bool> GetStatus()
    {
        // The availability check is awaited first and && short-circuits, so the threat store is
        // read only when antivirus is unavailable; with antivirus available the result is false
        // straight away.
        return await IsAntivirusFeatureUnavailable() && _threatsStore.HasUnresolvedThreats;
    }

    private async Task<bool> IsAntivirusFeatureUnavailable() => !await _featureAvailabilityProvider.IsFeatureAvailable(AvailableFeature.Antivirus);
}
