/*
 * Badge trigger for the antivirus product that is meant to fire once and then retire itself. On
 * login it decides whether to show the badge. A first application version retires it at once, and
 * a disabled trigger just stops listening. Otherwise the status follows whether the user's
 * features include antivirus. Opening the main antivirus router clears the status, disables the
 * trigger and unsubscribes it, so later events no longer reach this instance.
 */
using Caliburn.Micro;
using Calvelix.Common.Badge.Triggers;
using Calvelix.Common.Models;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Infrastructure.Features.Mappers;
using Calvelix.Persistence.Contracts.Application;
using Calvelix.Routing.Events;
using Calvelix.Routing.Models;

namespace TelleRen.Setup.Badge.Triggers;

public class AntivirusAvailableOnArm64BadgeTrigger : BadgeTriggerBase, IHandle<UserLoggedIn>, IHandle<ActiveRouterChanged>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IApplicationVersionDataRepository _applicationVersionDataRepository;
    private static readonly Guid _triggerId = new("92D4804F-A9CF-4B2F-B438-318AF6C40D27");
    public AntivirusAvailableOnArm64BadgeTrigger(IApplicationVersionDataRepository applicationVersionDataRepository, IEventAggregator eventAggregator, IBadgeTriggerDataRepository badgeTriggerDataRepository) : base(badgeTriggerDataRepository)
    {
        _applicationVersionDataRepository = applicationVersionDataRepository;
        _eventAggregator = eventAggregator;
    }

    public override Guid TriggerId => _triggerId;
    public override ProductType Product => ProductType.Antivirus;

    public async Task HandleAsync(ActiveRouterChanged message, CancellationToken cancellationToken)
    {
        // The enabled check runs before the router filter, so a disabled trigger unsubscribes on
        // any router change, not only the antivirus one.
        if (!await IsBadgeTriggerEnabled())
        {
            UnsubscribeEventAggregator();
            return;
        }

        if (message.RouterType != RouterType.AntivirusMain)
            return;

        UpdateStatusTo(false);
        await DisableBadgeTriggerAndUnsubscribe();
    }

    public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        // The new-application check comes first, so a first run disables the trigger for good even
        // if the user has the antivirus feature.
        if (await IsNewApplication())
        {
            await DisableBadgeTriggerAndUnsubscribe();
            return;
        }

        if (!await IsBadgeTriggerEnabled())
        {
            UnsubscribeEventAggregator();
            return;
        }
        if (!IsAntivirusFeatureAvailable(message.User.AvailableFeatures))
        {
            UpdateStatusTo(false);
            return;
        }

        UpdateStatusTo(true);
    }

    private async Task DisableBadgeTriggerAndUnsubscribe()
    {
        // Disabling is awaited before unsubscribing, so the disabled state is persisted by the
        // time this instance stops receiving events.
        await DisableBadgeTrigger();
        UnsubscribeEventAggregator();
    }
    
    private static bool IsAntivirusFeatureAvailable(string[] availableFeatures) => 
        AvailableFeaturesModelMapper.MapFeatures(availableFeatures)
            .Contains(AvailableFeature.Antivirus);

    private async Task<bool> IsNewApplication()
    {
        bool? applicationVersionResult = await _applicationVersionDataRepository.GetIsInitialApplicationVersion();
        // An unknown result counts as a new application, so a null from the repository also
        // retires the trigger.
        return applicationVersionResult.GetValueOrDefault(true);
    }

    private void UnsubscribeEventAggregator()
    {
        _eventAggregator.Unsubscribe(this);
    }
}
