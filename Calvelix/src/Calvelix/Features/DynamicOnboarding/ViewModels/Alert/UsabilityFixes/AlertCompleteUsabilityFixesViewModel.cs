/*
 * Backs the final alert onboarding screen. Activate copies the completion status and the new email
 * from the alert onboarding service. The base class's primary and exit hooks each send one
 * analytics event.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Features.DynamicOnboarding.Alert;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Alert;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Alert.UsabilityFixes;

public class AlertCompleteUsabilityFixesViewModel : OnboardingFeatureBaseViewModel
{
    private readonly IAlertOnboardingService _alertOnboardingService;
    private string _email;

    public AlertCompleteUsabilityFixesViewModel(IEventAggregator eventAggregator, 
        IAnalyticsController analyticsController, 
        IOnboardingScreenService onboardingScreenService, 
        IAlertOnboardingService alertOnboardingService) 
        : base(eventAggregator, analyticsController, onboardingScreenService)
    {
        _alertOnboardingService = alertOnboardingService;
    }

    public string Email
    {
        get => _email;
        set => Set(ref _email, value);
    }

    public override Task Activate()
    {
        // CompletionStatus is inherited from the base view model and is taken over from the
        // service on each activation.
        CompletionStatus = _alertOnboardingService.CompletionStatus;
        // Null when the service has no context.
        Email = _alertOnboardingService.Context?.NewEmail;
        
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

    /// <summary>
    /// Every event uses action alert_final_screen; the label is continue or exit_setup, and the
    /// task is not awaited.
    /// </summary>
    private void SendAlertFinalScreenEvent(string action)
        => AnalyticsController.TriggerOnboardingEvent(new EventData
            { Action = "alert_final_screen", Label = action }).Forget();
}
