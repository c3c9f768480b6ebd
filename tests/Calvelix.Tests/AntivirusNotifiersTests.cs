using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.Exclusions.Events;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.AntivirusService.Contracts.NetProtection.Events;
using Calvelix.AntivirusService.Contracts.RealtimeProtection.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Contracts.Threats.Events;
using Calvelix.Application.Initialization;
using Calvelix.Application.Resources;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Routing.Services;
using Calvelix.Dialogs;
using Calvelix.Domain.Analytics;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Notifications.AntivirusNotifications;
using Calvelix.Routing;
using Calvelix.Settings.Observers;
using NSubstitute;
using TelleRen.NetProtection.Notifiers;
using TelleRen.RealtimeProtection.Notifier;
using TelleRen.Threats;

namespace Calvelix.Tests;

/// <summary>
/// The antivirus notifiers as the app's start joins them: each one subscribed to the event aggregator,
/// IAntivirusNotificationManager answered by AntivirusNotificationManager over the custom notifier.
/// </summary>
public class AntivirusNotifiersTests
{
    private readonly EventAggregator _eventAggregator = new();
    private readonly RecordingNotifier _notifier = new();
    private readonly IStatusNotificationsObserver _statusNotifications = Substitute.For<IStatusNotificationsObserver>();
    private readonly IThreatsStore _threatsStore = Substitute.For<IThreatsStore>();
    // The event aggregator holds its handlers weakly; the app's container keeps them alive, here this list does.
    private readonly List<object> _handlers = new();

    public AntivirusNotifiersTests()
    {
        _statusNotifications.IsEnabled.Returns(true);
        var manager = new AntivirusNotificationManager(_notifier, Substitute.For<IAppService>(), _threatsStore,
            Substitute.For<IAppNavigator>());
        Subscribe(manager,
            new AntivirusNotifier(_eventAggregator, manager, Substitute.For<IAppService>(), _threatsStore, _statusNotifications,
                Substitute.For<IGlobalRouter>(), Substitute.For<IScheduledScanNotificationManager>()),
            new RealtimeProtectionNotifier(manager, _statusNotifications, Substitute.For<IAnalyticsController>()),
            new NetProtectionNotifier(manager, _statusNotifications, Substitute.For<IExclusionClient>()),
            new NetProtectionNotificationManager(_notifier, Substitute.For<IExclusionClient>(), Substitute.For<INetProtectionClient>()));
    }

    [Fact]
    public async Task The_resumed_protections_show_an_auto_closing_notification_once_while_status_notifications_are_on()
    {
        await _eventAggregator.PublishOnCurrentThreadAsync(new RealtimeProtectionResumed());
        await _eventAggregator.PublishOnCurrentThreadAsync(new NetProtectionResumed());

        Assert.Equal([Texts.Antivirus_RealtimeProtectionResumedNotification_MainText, Texts.Antivirus_NetProtectionResumedNotification_MainText],
            _notifier.Models.Select(model => model.MainText));
        Assert.All(_notifier.Models, model => Assert.Equal(NotificationType.UnnecessaryAction, model.Type));

        _statusNotifications.IsEnabled.Returns(false);
        await _eventAggregator.PublishOnCurrentThreadAsync(new RealtimeProtectionResumed());
        await _eventAggregator.PublishOnCurrentThreadAsync(new NetProtectionResumed());

        Assert.Equal(2, _notifier.Models.Count);
    }

    [Fact]
    public async Task A_missed_scheduled_scan_that_starts_shows_its_notification_once()
    {
        await _eventAggregator.PublishOnCurrentThreadAsync(new ScanInitializationStarted { ScanType = ScanType.Full, IsMissedSchedule = false });
        Assert.Empty(_notifier.Models);

        await _eventAggregator.PublishOnCurrentThreadAsync(new ScanInitializationStarted { ScanType = ScanType.Full, IsMissedSchedule = true });

        var shown = Assert.Single(_notifier.Models);
        Assert.Equal((NotificationType.Action, Texts.Antivirus_ScheduledScanMissed_Message), (shown.Type, shown.MainText));
    }

    [Fact]
    public async Task Messages_that_a_registered_twin_also_handles_are_shown_once()
    {
        _threatsStore.GetRealtimeProtectionThreatsCount().Returns(1L);

        await _eventAggregator.PublishOnCurrentThreadAsync(new ThreatAdded { ScanType = ScanType.RealtimeProtection });
        await _eventAggregator.PublishOnCurrentThreadAsync(new FileBlocked
        {
            Url = "http://files.example/a.exe", FileSize = 1, DetectionName = "EICAR", ContentType = "", ProcessId = 1, ProcessPath = ""
        });
        await _eventAggregator.PublishOnCurrentThreadAsync(new WebExclusionAdded
        {
            Id = 1, Url = "http://site.example/", Domain = "site.example", Type = WebExclusionType.Url, ShouldNotifyWhenAdded = true
        });
        await _eventAggregator.PublishOnCurrentThreadAsync(new DomainBlocked { Domain = "site.example", ProcessId = 1, ProcessPath = "" });
        await _eventAggregator.PublishOnCurrentThreadAsync(new WebContentBlocked
        {
            Url = "http://site.example/", Categories = [], ProcessId = 1, ProcessPath = ""
        });
        await _eventAggregator.PublishOnCurrentThreadAsync(new InvalidCertificateDetected
        {
            CertificateDomain = "site.example", CertificateThumbprint = "", ProcessId = 1, ProcessPath = ""
        });

        Assert.Equal(
            [
                Texts.Antivirus_Notification_RealtimeThreatFound_PrimaryText,
                Texts.Antivirus_NetProtection_DownloadBlockedMainText,
                Texts.Antivirus_NetProtection_UrlExcludedMainText
            ],
            _notifier.Models.Select(model => model.MainText));
        Assert.Equal(3, _notifier.Notifications.Count);
    }

    private void Subscribe(params object[] handlers)
    {
        foreach (var handler in handlers)
        {
            _handlers.Add(handler);
            _eventAggregator.SubscribeOnPublishedThread(handler);
        }
    }
}
