using Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Contracts.ScheduledScans.Events;
using Calvelix.Application.Resources;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using TelleRen.RealtimeProtection.Notifications;
using TelleRen.RealtimeProtection.Notifier;
using TelleRen.Scheduler.Notifications;
using TelleRen.Scheduler.Notifiers;

namespace Calvelix.Tests;

public class PauseAndScheduleNotificationTests
{
    private readonly RecordingNotifier _notifier = new();

    [Fact]
    public async Task A_realtime_pause_that_ends_soon_is_told_in_its_category_and_offers_the_delay_notification()
    {
        await new RealtimeProtectionNotificationManager(_notifier).HandleAsync(
            new RealtimeResumingSoon { ResumingIn = TimeSpan.FromMinutes(1) }, CancellationToken.None);

        var shown = Assert.Single(_notifier.Models);
        // A realtime pause that is about to end has its own category, separate from the general
        // critical one.
        Assert.Equal((NotificationCategoryType.AvPauseEndingSoon, NotificationType.UnnecessaryAction),
            (shown.CategoryType, shown.Type));

        // The secondary action opens the delay view as a separate notification.
        shown.SecondaryAction.ClickAction();

        Assert.Equal(typeof(DelayRealtimeNotificationViewModel), Assert.Single(_notifier.Notifications).Notification);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task A_scheduled_scan_that_starts_soon_is_told_with_the_offer_to_delay_that_scan(bool isMissed)
    {
        await new ScheduledScanNotificationManager(_notifier).HandleAsync(
            new ScheduledScanStartingSoon { ScanId = 7, ScanType = ScanType.Full, IsMissed = isMissed }, CancellationToken.None);

        var shown = Assert.Single(_notifier.Models);
        // The category is the same whether or not the scan was missed; only the description
        // differs.
        Assert.Equal(NotificationCategoryType.AvFullScanStartingSoon, shown.CategoryType);
        Assert.Equal(isMissed
            ? Texts.Antivirus_Notification_MissedScheduledFullScanStartingSoon_Description
            : Texts.Antivirus_Notification_ScheduledFullScanStartingSoon_Description, shown.Description);

        shown.SecondaryAction.ClickAction();

        var (notification, parameters) = Assert.Single(_notifier.Notifications);
        Assert.Equal((typeof(DelayScheduledScanNotificationViewModel), 7), (notification, Assert.Single(parameters)));
    }

    [Fact]
    public async Task A_scheduled_scan_waiting_for_the_current_one_is_told_in_the_scan_category()
    {
        await new ScheduledScanNotificationManager(_notifier).HandleAsync(
            new ScheduledScanDelayedUntilCurrentFinishes { ScanId = 7, ScanType = ScanType.Quick }, CancellationToken.None);

        var shown = Assert.Single(_notifier.Models);
        // The category does not follow the scan type: a quick scan waiting for the current one is
        // expected in AvFullScanStartingSoon.
        Assert.Equal((NotificationCategoryType.AvFullScanStartingSoon, Texts.Antivirus_Notification_ScanWillStartWhenCurrentFinishes_TItle),
            (shown.CategoryType, shown.MainText));
    }
}
