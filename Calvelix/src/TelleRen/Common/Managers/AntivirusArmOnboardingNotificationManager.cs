/*
 * Shows a one-time onboarding notification that invites the user to open antivirus, and records a
 * shown flag in dialog settings under "AntivirusArmOnboarding". On login it does one of three
 * things. On a new installation it marks the notification as shown. If the flag is already set, or
 * antivirus is not among the user's features, it does nothing. Otherwise it schedules the
 * notification after a configured delay. The flag is saved when the user reaches the antivirus
 * main router, activates the notification, or logs in on a new installation, and each save also
 * unsubscribes the manager from the event aggregator.
 */
using System.Linq;
using Caliburn.Micro;
using Calvelix.Domain;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Persistence.Contracts.Application;
using Calvelix.Application.Initialization;
using Calvelix.Application.Resources;
using Calvelix.Application.Utilities;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Infrastructure.Dialogs;
using Calvelix.Infrastructure.Features.Mappers;
using Calvelix.Routing.Events;
using Calvelix.Routing.Models;
using Calvelix.Utilities.Scheduling;
using TelleRen.Common.Options;

namespace TelleRen.Common.Managers;

public class AntivirusArmOnboardingNotificationManager :
    IInitialization,
    IHandle<UserLoggedIn>,
    IHandle<ActiveRouterChanged>
{
    private readonly ICustomNotificationNotifier _notificationNotifier;
    private readonly IEventAggregator _eventAggregator;
    private readonly IDialogSettingsRepository _dialogSettingsRepository;
    private readonly IApplicationVersionDataRepository _applicationVersionDataRepository;
    private readonly IScheduler _scheduler;
    private readonly IUserInterfaceThreadExecutor _uiThreadExecutor;
    private readonly IAppService _appService;
    private readonly IAppNavigator _appNavigator;
    private readonly AntivirusArmOptions _options;

    public AntivirusArmOnboardingNotificationManager(
        IEventAggregator eventAggregator,
        IDialogSettingsRepository dialogSettingsRepository,
        IScheduler scheduler,
        IUserInterfaceThreadExecutor uiThreadExecutor,
        ICustomNotificationNotifier notificationNotifier,
        IApplicationVersionDataRepository applicationVersionDataRepository,
        AntivirusArmOptions options,
        IAppService appService,
        IAppNavigator appNavigator)
    {
        _eventAggregator = eventAggregator;
        _dialogSettingsRepository = dialogSettingsRepository;
        _scheduler = scheduler;
        _uiThreadExecutor = uiThreadExecutor;
        _notificationNotifier = notificationNotifier;
        _options = options;
        _appService = appService;
        _appNavigator = appNavigator;
        _applicationVersionDataRepository = applicationVersionDataRepository;
    }

    public async Task HandleAsync(ActiveRouterChanged message, CancellationToken cancellationToken)
    {
        // Reaching the antivirus main router for any reason marks the notification as shown, so
        // later logins will not schedule it.
        if (message.RouterType != RouterType.AntivirusMain)
        {
            return;
        }

        await SaveNotificationShownAndUnsubscribe();
    }

    public async Task HandleAsync(UserLoggedIn message, CancellationToken cancellationToken)
    {
        // A first-run installation never gets the notification, and saving the flag here also
        // stops later logins from scheduling it.
        if (await IsNewApplication())
        {
            await SaveNotificationShownAndUnsubscribe();
            return;
        }

        // The logged-in user's feature data is mapped to AvailableFeature values so the antivirus
        // feature can be checked.
        var features = AvailableFeaturesModelMapper.MapFeatures(message.User.AvailableFeatures);
        var isAvAvailable = features.Contains(AvailableFeature.Antivirus);
        if (await WasOnboardingNotificationShown() || isAvAvailable is false)
        {
            return;
        }

        ScheduleOnboardingNotification();
    }

    public async Task Initialize()
    {
        // If the flag is already stored at startup, the manager stops listening for login and
        // router events at once.
        if (await WasOnboardingNotificationShown())
        {
            UnsubscribeEventAggregator();
        }
    }

    private void ScheduleOnboardingNotification()
    {
        _scheduler.ExecuteAfter(_options.AntivirusArmOnboardingNotificationDelay, async () =>
        {
            // The flag is checked again when the delay ends, because the user may have reached the
            // antivirus main router or activated an earlier notification in the meantime.
            if (await WasOnboardingNotificationShown())
            {
                return;
            }

            await ShowNotification();
        });
    }

    private async Task ShowNotification()
    {
        // Showing goes through the UI-thread executor instead of running directly in the scheduled
        // callback.
        await _uiThreadExecutor.ExecuteAsync(async () =>
        {
            await _notificationNotifier.Show(new NotificationModel
            {
                Type = NotificationType.Action,
                CategoryType = NotificationCategoryType.Onboarding,
                Description = Texts.Antivirus_ArmOnboardingNotification_DescriptionText,
                MainText = Texts.Antivirus_ArmOnboardingNotification_HeaderText,
                PrimaryAction = (Texts.Antivirus_ArmOnboardingNotification_PrimaryActionText, async () => await OpenAntivirus()),
                ActivateAction = async () => await SaveNotificationShownAndUnsubscribe()
            });
        });
    }

    private async Task SaveNotificationShownAndUnsubscribe()
    {
        await _dialogSettingsRepository.SaveDialogShown("AntivirusArmOnboarding");
        UnsubscribeEventAggregator();
    }

    private async Task<bool> WasOnboardingNotificationShown()
        => await _dialogSettingsRepository.GetIsDialogShown("AntivirusArmOnboarding") ?? false;

    private void UnsubscribeEventAggregator()
        => _eventAggregator.Unsubscribe(this);

    private async Task OpenAntivirus()
    {
        // Navigation comes first, then the window is brought to the front.
        await _appNavigator.GoToRouter(RouterType.AntivirusMain);
        _appService.BringAppToFront();
    }

    private async Task<bool> IsNewApplication()
        => await _applicationVersionDataRepository.GetIsInitialApplicationVersion() ?? true;
}
