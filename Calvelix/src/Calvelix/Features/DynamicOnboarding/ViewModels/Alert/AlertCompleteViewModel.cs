/*
 * Backs the final screen of the alert onboarding flow. On activation it copies the alert service's
 * completion status into the inherited CompletionStatus. When the inherited flow calls the primary
 * or exit hook, it sends an analytics event under the "alert_final_screen" action, labelled
 * "continue" or "exit_setup".
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Alert;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Alert;

public class AlertCompleteViewModel : OnboardingFeatureBaseViewModel
{
    private readonly IAlertOnboardingService _alertOnboardingService;

    public AlertCompleteViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IOnboardingScreenService onboardingScreenService,
        IAlertOnboardingService alertOnboardingService)
        : base(eventAggregator, analyticsController, onboardingScreenService)
    {
        _alertOnboardingService = alertOnboardingService;
    }

    public override Task Activate()
    {
        CompletionStatus = _alertOnboardingService.CompletionStatus;
        return Task.CompletedTask;
    }

    public override Task AfterPrimaryCommand()
    {
        SendAlertFinalScreenEvent("continue");

        return Task.CompletedTask;
    }

    public override Task AfterExitCommand()
    {
        SendAlertFinalScreenEvent("exit_setup");

        return Task.CompletedTask;
    }

    private void SendAlertFinalScreenEvent(string action)
    {
        // The analytics task is not awaited, so both hooks return a completed task at once instead
        // of waiting for the event to be sent.
        AnalyticsController.TriggerOnboardingEvent(new EventData
        {
            Action = "alert_final_screen",
            Label = action
        }).Forget();
    }
}
