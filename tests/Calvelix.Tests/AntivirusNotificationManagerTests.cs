using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using Calvelix.Application.Initialization;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Routing.Services;
using Calvelix.Notifications.AntivirusNotifications;
using NSubstitute;
using TelleRen.NetProtection.Models;
using TelleRen.NetProtection.Notifications;
using TelleRen.Threats;
using AntivirusNotificationModel = Calvelix.Notifications.AntivirusNotifications.NotificationModel;

namespace Calvelix.Tests;

public class AntivirusNotificationManagerTests
{
    private readonly RecordingNotifier _notifier = new();
    private readonly AntivirusNotificationManager _manager;

    public AntivirusNotificationManagerTests()
    {
        // Only the notifier is recorded; the other dependencies are empty substitutes.
        _manager = new AntivirusNotificationManager(_notifier, Substitute.For<IAppService>(),
            Substitute.For<IThreatsStore>(), Substitute.For<IAppNavigator>());
    }

    [Fact]
    public async Task Show_and_ShowWithAutoClose_hand_the_model_to_the_custom_notifier_as_action_and_auto_closing_notifications()
    {
        var clicks = new List<string>();
        var model = new AntivirusNotificationModel
        {
            Type = AntivirusIconType.Safe,
            MainText = "main",
            Description = "description",
            PrimaryAction = ("ok", () => clicks.Add("primary")),
            TertiaryAction = ("never", () => clicks.Add("tertiary")),
            CloseAction = () => clicks.Add("close")
        };

        await _manager.Show(model);
        await _manager.ShowWithAutoClose(model);
        // ShowWithAutoClose must give the same notification type with or without an explicit
        // timeout.
        await _manager.ShowWithAutoClose(model, TimeSpan.FromSeconds(5));

        // Show maps to Action, and both auto-close calls map to UnnecessaryAction.
        Assert.Equal([NotificationType.Action, NotificationType.UnnecessaryAction, NotificationType.UnnecessaryAction],
            _notifier.Models.Select(shown => shown.Type));
        Assert.All(_notifier.Models, shown =>
        {
            Assert.Equal(NotificationCategoryType.Critical, shown.CategoryType);
            // The model sets no secondary action, so the shown notification carries a secondary
            // action whose text is null.
            Assert.Equal(("main", "description", "ok", null, "never"),
                (shown.MainText, shown.Description, shown.PrimaryAction.Text, shown.SecondaryAction.Text, shown.TertiaryAction.Text));
        });
        // Only the first notification's actions are invoked. The tertiary action is never clicked,
        // so "tertiary" must not appear in clicks.
        _notifier.Models[0].PrimaryAction.ClickAction();
        _notifier.Models[0].CloseAction();
        Assert.Equal(["primary", "close"], clicks);
    }

    [Fact]
    public async Task ShowWebsiteBlocked_shows_the_address_and_offers_to_exclude_it()
    {
        await _manager.ShowWebsiteBlocked("http://blocked.example/page");

        var (notification, parameters) = Assert.Single(_notifier.Notifications);
        Assert.Equal(typeof(WebsiteBlockedViewModel), notification);
        Assert.Equal("http://blocked.example/page", parameters[0]);

        // parameters[1] is the exclude callback. Invoking it must show the exclusion request as a
        // second notification.
        await ((Func<Task>)parameters[1])();

        Assert.Equal(typeof(AddWebsiteToExclusionsRequestedViewModel), _notifier.Notifications[1].Notification);
        // The exclusion is by full URL, not by domain.
        Assert.Equal(new WebProtectionDetectedWebsiteModel { Url = "http://blocked.example/page", ExclusionType = WebExclusionType.Url },
            Assert.Single(_notifier.Notifications[1].Parameters));
    }
}
