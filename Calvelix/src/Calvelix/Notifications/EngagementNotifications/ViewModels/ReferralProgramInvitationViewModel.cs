using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Features.Referral.Events;
using Calvelix.Utilities.Timing;

namespace Calvelix.Notifications.EngagementNotifications.ViewModels;

/// <summary>
/// The referral programme invitation notice. Closing it reports when it closed and whether the
/// user dismissed it, which decides when it may show again.
/// </summary>
public class ReferralProgramInvitationViewModel : AppScreen
{
    private readonly ITimeProvider _timeProvider;

    public ReferralProgramInvitationViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        ITimeProvider timeProvider) : base(eventAggregator, analyticsController)
    {
        _timeProvider = timeProvider;
    }

    public Task Close() => PublishClosed(false);

    public Task Dismiss() => PublishClosed(true);

    private Task PublishClosed(bool invitationDismissed)
    {
        return PublishMessageSilently(new ReferralProgramInvitationNotificationClosed
        {
            ClosedAt = _timeProvider.NowUtcWithOffset(),
            InvitationDismissed = invitationDismissed
        });
    }
}
