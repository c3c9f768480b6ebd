/*
 * Shows a join-beta notification when an invitation trigger arrives. It shows only for users whose
 * beta status is Uninvited, and only while the public beta experiment is not disabled. These
 * conditions are checked once when the message arrives and again after the configured delay. The
 * notification is built and shown through the UI-thread executor. Its primary action brings the
 * app forward and opens the join screen as a modal; closing it records a rejection.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application.Initialization;
using Calvelix.Application.Utilities;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics.EventsParameters;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.VPN;
using Calvelix.Features.PublicBetaTesting.Events;
using Calvelix.Features.PublicBetaTesting.Models;
using Calvelix.Features.PublicBetaTesting.Providers;
using Calvelix.Features.PublicBetaTesting.Services;
using Calvelix.Features.PublicBetaTesting.ViewModels;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Scheduling;
using Calvelix.Features.PublicBetaTesting.Options;
using Calvelix.Application.Resources;

namespace Calvelix.Features.PublicBetaTesting.Managers;

public class BetaTestingNotificationManager : IHandle<BetaTestingInvitationTrigger>
{
    private readonly ICustomNotificationNotifier _notifier;
    private readonly IBetaTestingStatusProvider _betaTestingStatusProvider;
    private readonly IBetaTestingManagementService _betaTestingManagementService;
    private readonly IExperimentService _experimentService;
    private readonly IScheduler _scheduler;
    private readonly IUserInterfaceThreadExecutor _uiThreadExecutor;
    private readonly IEventAggregator _eventAggregator;
    private readonly IAppService _appService;
    private readonly BetaTestingOptions _options;
    private readonly IAppNavigator _appNavigator;

    public BetaTestingNotificationManager(
        ICustomNotificationNotifier notifier,
        IBetaTestingStatusProvider betaTestingStatusProvider,
        IBetaTestingManagementService betaTestingManagementService,
        IExperimentService experimentService,
        IScheduler scheduler,
        IUserInterfaceThreadExecutor uiThreadExecutor,
        IEventAggregator eventAggregator,
        IAppService appService,
        IAppNavigator appNavigator,
        BetaTestingOptions options)
    {
        _notifier = notifier;
        _betaTestingStatusProvider = betaTestingStatusProvider;
        _betaTestingManagementService = betaTestingManagementService;
        _experimentService = experimentService;
        _scheduler = scheduler;
        _uiThreadExecutor = uiThreadExecutor;
        _eventAggregator = eventAggregator;
        _appService = appService;
        _appNavigator = appNavigator;
        _options = options;
    }

    public async Task HandleAsync(BetaTestingInvitationTrigger message, CancellationToken cancellationToken)
    {
        if (!await ShouldShowNotification())
            return;

        // The handler returns after scheduling. The delayed callback checks again, so a user whose
        // status or experiment changed while waiting is not prompted.
        _scheduler.ExecuteAfter(_options.JoinBetaNotificationDelay, async () =>
        {
            if (!await ShouldShowNotification())
                return;
            
            await ShowJoinBetaNotification();
        });
    }

    private async Task<bool> ShouldShowNotification()
    {
        // A disabled experiment suppresses the notification before any status lookup is made.
        if (await _experimentService.IsExperimentDisabled("feature_enable_public_beta_testing_windows"))
            return false;

        var betaStatusResult = await _betaTestingStatusProvider.GetBetaTestingStatus();
        // Only Uninvited maps to true, and a result without a value falls back to false. For
        // example, Rejected gives false, Uninvited gives true, and a failed lookup shows nothing.
        var betaStatus = betaStatusResult.Map(a => a == BetaTestingStatus.Uninvited);
        return betaStatus.GetValueOrDefault(false);
    }

    private async Task ShowJoinBetaNotification()
    {
        // Runs through the UI-thread executor because this path is reached from the scheduler's
        // delayed callback.
        await _uiThreadExecutor.ExecuteAsync(async () =>
        {
            // Both actions start their async work with Forget, so the notification's callbacks
            // stay synchronous and do not wait for the rejection or navigation to finish.
            var notificationModel = new NotificationModel
            {
                MainText = Texts.PublicBetaTesting_Notification_JoinCalvelixBeta_Title,
                Description = Texts.PublicBetaTesting_Notification_JoinCalvelixBeta_Description,
                PrimaryAction = (Texts.PublicBetaTesting_Notification_JoinCalvelixBeta_PrimaryActionText, () => NavigateToJoinBetaTesting().Forget()),
                CloseAction = () => RejectBetaTesting().Forget(),
                Type = NotificationType.Action,
                CategoryType = NotificationCategoryType.Critical,
            };

            await _notifier.Show(notificationModel);
        });
    }

    private async Task RejectBetaTesting()
    {
        await _betaTestingManagementService.RejectBetaTesting();
    }

    private async Task NavigateToJoinBetaTesting()
    {
        // The window is raised before the modal opens so the join screen appears in front.
        _appService.BringAppToFront();
        await _appNavigator.OpenScreen<BetaTestingJoinViewModel>(RouterType.Modal);
    }
}
