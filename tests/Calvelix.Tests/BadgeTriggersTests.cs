using Caliburn.Micro;
using Calvelix.Common.Badge;
using Calvelix.Common.Badge.Messages;
using Calvelix.Common.Models;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Infrastructure.Onboarding;
using Calvelix.Persistence.Contracts.Application;
using Calvelix.Routing.Events;
using FluentResults;
using NSubstitute;
using TelleRen.Common.BadgeTriggers;
using TelleRen.Quarantine.BadgeTriggers;
using TelleRen.Quarantine.Messages;
using TelleRen.Scan.ViewModels;

namespace Calvelix.Tests;

/// <summary>
/// The antivirus badge triggers as BadgeStatusManager reads them: their changes reach the sidebar as
/// BadgeStatusChanged of the antivirus.
/// </summary>
public class BadgeTriggersTests : IHandle<BadgeStatusChanged>
{
    private readonly EventAggregator _eventAggregator = new();
    /// <summary>
    /// This holds the IsActive value of each antivirus BadgeStatusChanged, in the order it arrives.
    /// </summary>
    private readonly List<bool> _antivirusBadge = new();

    /// <summary>
    /// The test class is itself the subscriber, and HandleAsync ignores badge changes of other
    /// products.
    /// </summary>
    public BadgeTriggersTests() => _eventAggregator.SubscribeOnPublishedThread(this);

    [Fact]
    public async Task The_auto_delete_onboarding_badge_shows_for_an_old_antivirus_user_until_the_onboarding_is_completed()
    {
        var onboarding = Substitute.For<IOnboardingRepository>();
        var settings = Substitute.For<IAntivirusSettingsClient>();
        // An old antivirus service with a live hub connection is the case where the onboarding
        // badge may show.
        settings.IsNewAntivirusService().Returns(Result.Ok(false));
        var connection = Substitute.For<IAntivirusHubConnectionManager>();
        connection.IsConnected().Returns(true);
        var trigger = new AutoDeleteOnboardingBadgeTrigger(settings, onboarding, Substitute.For<IBadgeTriggerDataRepository>(), connection);
        // The manager is built over this single trigger, and its changes reach this class through
        // the same aggregator.
        _ = new BadgeStatusManager(_eventAggregator, [trigger]);

        // At login the badge turns on, because the substitute reports the onboarding as not
        // completed until the next line changes it.
        await trigger.HandleAsync(new UserLoggedIn(null), CancellationToken.None);
        // This is set before the completion message is handled, so the trigger sees the onboarding
        // as completed when it reacts.
        onboarding.IsQuarantineAutoDeleteOnboardingCompleted().Returns(true);
        await trigger.HandleAsync(new QuarantineAutoDeleteOnboardingCompleted(), CancellationToken.None);

        Assert.Equal([true, false], _antivirusBadge);
    }

    [Fact]
    public async Task A_message_pending_in_the_antivirus_screen_shows_the_badge_until_that_screen_opens()
    {
        var trigger = new MessagePendingBadgeTrigger();
        _ = new BadgeStatusManager(_eventAggregator, [trigger]);

        await trigger.HandleAsync(new UnreadMessage { InScreen = typeof(AntivirusMainViewModel) }, CancellationToken.None);
        // Opening the screen named in the pending message clears the badge.
        await trigger.HandleAsync(new ScreenOpened(new AntivirusMainViewModel(), null), CancellationToken.None);

        Assert.Equal([true, false], _antivirusBadge);
    }

    public Task HandleAsync(BadgeStatusChanged message, CancellationToken cancellationToken)
    {
        if (message.Product == ProductType.Antivirus)
        {
            _antivirusBadge.Add(message.IsActive);
        }

        return Task.CompletedTask;
    }
}
