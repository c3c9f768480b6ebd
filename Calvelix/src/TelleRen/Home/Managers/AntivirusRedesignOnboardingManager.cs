/*
 * Shows a one-time notification about the redesigned antivirus to existing antivirus users,
 * tracked by a persisted flag under DialogKey. When the service becomes available, the flag is
 * saved at once for new users. For other users, if the flag is unset and the configured interval
 * since the current version's first start has passed, the notification is scheduled after a delay,
 * and the conditions are checked again when it fires. Opening the antivirus home screen or
 * activating the notification saves the flag. Saving the flag, or finding it set at Initialize,
 * unsubscribes this manager from the event aggregator, which ends both handlers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Common.Options;
using Calvelix.Application;
using Calvelix.Application.Initialization;
using Calvelix.Application.Resources;
using Calvelix.Application.Utilities;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Dialogs;
using Calvelix.Routing;
using Calvelix.Routing.Events;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;
using Calvelix.Utilities.Timing;
using RouterType = Calvelix.Routing.Models.RouterType;

namespace TelleRen.Home.Managers;

public class AntivirusRedesignOnboardingManager : IInitialization, IHandle<AntivirusServiceAvailabilityChanged>, IHandle<ScreenOpened>
{
    /// <summary>
    /// WasOnboardingNotificationShown reads this persisted key and
    /// SaveNotificationShownAndUnsubscribe writes it.
    /// </summary>
    private const string DialogKey = "AntivirusRedesignOnboarding";

    private readonly ICustomNotificationNotifier _notificationNotifier;
    private readonly IAntivirusSettingsClient _settingsClient;
    private readonly IDialogSettingsRepository _dialogSettingsRepository;
    private readonly ITimeProvider _timeProvider;
    private readonly IScheduler _scheduler;
    private readonly IUserInterfaceThreadExecutor _uiThreadExecutor;
    private readonly IEventAggregator _eventAggregator;
    private readonly IAppService _appService;
    private readonly IAppNavigator _appNavigator;
    private readonly AntivirusOptions _antivirusOptions;

    public AntivirusRedesignOnboardingManager(
        ICustomNotificationNotifier notificationNotifier,
        IAntivirusSettingsClient settingsClient,
        IDialogSettingsRepository dialogSettingsRepository,
        ITimeProvider timeProvider,
        IUserInterfaceThreadExecutor uiThreadExecutor,
        IScheduler scheduler,
        AntivirusOptions antivirusOptions,
        IEventAggregator eventAggregator,
        IAppService appService,
        IAppNavigator appNavigator
    )
    {
        _notificationNotifier = notificationNotifier;
        _settingsClient = settingsClient;
        _dialogSettingsRepository = dialogSettingsRepository;
        _timeProvider = timeProvider;
        _uiThreadExecutor = uiThreadExecutor;
        _scheduler = scheduler;
        _antivirusOptions = antivirusOptions;
        _eventAggregator = eventAggregator;
        _appService = appService;
        _appNavigator = appNavigator;
    }

    public async Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        if (!message.IsAvailable)
        {
            return;
        }

        // A missing result counts as a new user, so the notification is then suppressed for good.
        if (await IsNewAntivirusUser())
        {
            await SaveNotificationShownAndUnsubscribe();
            return;
        }

        if (await ShouldShowNotification())
        {
            ScheduleOnboardingNotification();
        }
    }

    public async Task HandleAsync(ScreenOpened message, CancellationToken cancellationToken)
    {
        if (message.NewScreen is not Home.ViewModels.AntivirusHomeViewModel)
        {
            return;
        }

        await SaveNotificationShownAndUnsubscribe();
    }

    /// <summary>
    /// The manager stays subscribed only while the flag is unset; once it is set, later
    /// availability and screen events are no longer received.
    /// </summary>
    public async Task Initialize()
    {
        if (!await WasOnboardingNotificationShown())
        {
            return;
        }

        UnsubscribeEventAggregator();
    }

    private void ScheduleOnboardingNotification()
    {
        _scheduler.ExecuteAfter(
            _antivirusOptions.AntivirusRedesignNotificationDelay,
            async () =>
            {
                // Checked again at fire time because the flag may have been saved during the
                // delay, for example when the user opened the home screen.
                var shouldShow = await ShouldShowNotification();
                if (!shouldShow)
                {
                    return;
                }

                await ShowNotification();
            }
        );
    }

    private async Task<bool> HasNotificationIntervalPassed()
    {
        var date = (await _settingsClient.GetCurrentVersionFirstStartDate()).GetValueOrDefault(default(DateTime?));
        // With no stored first-start date the result is false, and Time.IsIntervalPassed is not
        // called.
        return date.HasValue && Time.IsIntervalPassed(_timeProvider, date.Value, _antivirusOptions.AntivirusRedesignNotificationInterval);
    }

    private async Task SaveNotificationShownAndUnsubscribe()
    {
        await _dialogSettingsRepository.SaveDialogShown(DialogKey);
        UnsubscribeEventAggregator();
    }

    private async Task<bool> WasOnboardingNotificationShown()
    {
        var wasShown = await _dialogSettingsRepository.GetIsDialogShown(DialogKey);
        // A flag that was never saved (null) counts as not shown.
        return wasShown ?? false;
    }

    private async Task<bool> IsNewAntivirusUser()
    {
        var result = await _settingsClient.IsNewAntivirusService();
        return result.GetValueOrDefault(true);
    }

    private async Task ShowNotification()
    {
        // The notification is built and shown through the UI-thread executor. Its primary action
        // opens the antivirus, while its ActivateAction saves the flag.
        await _uiThreadExecutor.ExecuteAsync(async () =>
        {
            var notification = new NotificationModel
            {
                Type = NotificationType.Action,
                CategoryType = NotificationCategoryType.Onboarding,
                Description = Texts.Antivirus_Redesign_OnboardingNotification_DescriptionText,
                MainText = Texts.Antivirus_Redesign_OnboardingNotification_MainText,
                PrimaryAction = (Texts.Antivirus_Redesign_OnboardingNotification_PrimaryActionText, async () => await OpenAntivirus()),
                ActivateAction = async () => await SaveNotificationShownAndUnsubscribe()
            };

            await _notificationNotifier.Show(notification);
        });
    }

    private async Task<bool> ShouldShowNotification()
    {
        var wasShown = await WasOnboardingNotificationShown();
        // The stored flag is read first; the settings client is queried only when the flag is
        // unset.
        return !wasShown && await HasNotificationIntervalPassed();
    }

    private async Task OpenAntivirus()
    {
        await _appNavigator.GoToRouter(RouterType.AntivirusMain);
        // Navigation happens first, then the app is brought to the front.
        _appService.BringAppToFront();
    }

    private void UnsubscribeEventAggregator()
    {
        // Removes every handler of this instance; a callback that is already scheduled still runs,
        // but it checks the flag again.
        _eventAggregator.Unsubscribe(this);
    }
}
