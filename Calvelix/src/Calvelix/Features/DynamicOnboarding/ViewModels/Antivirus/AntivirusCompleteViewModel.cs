/*
 * Records analytics for the final antivirus onboarding screen and shows the completion status held
 * by the antivirus onboarding service. Activation, the primary command and the exit command each
 * send one av_final_screen event, each with its own label.
 */
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.Antivirus;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Antivirus;

public class AntivirusCompleteViewModel : OnboardingFeatureBaseViewModel
{
    private readonly IAntivirusOnboardingService _antivirusOnboardingService;
    
    public AntivirusCompleteViewModel(IEventAggregator eventAggregator,  IAnalyticsController analyticsController, IOnboardingScreenService onboardingScreenService, IAntivirusOnboardingService antivirusOnboardingService) 
        : base(eventAggregator, analyticsController, onboardingScreenService)
    {
        _antivirusOnboardingService = antivirusOnboardingService;
    }

    public override Task Activate()
    {
        SendAntivirusFinalScreenEvent("start_initial_scan");
        // Read from the service once per activation; nothing else in this class updates it
        // afterwards.
        CompletionStatus = _antivirusOnboardingService.CompletionStatus;
        return Task.CompletedTask;
    }

    public override Task AfterPrimaryCommand()
    {
        SendAntivirusFinalScreenEvent("continue"); 
        return Task.CompletedTask;
    }
    
    public override Task AfterExitCommand()
    {
        SendAntivirusFinalScreenEvent("exit_setup");
        return Task.CompletedTask;
    }
    
    private void SendAntivirusFinalScreenEvent(string label)
    {
        // The event task is passed to Forget instead of being awaited, so the screen callbacks
        // return without waiting for analytics.
        AnalyticsController.TriggerOnboardingEvent(new EventData { Action = "av_final_screen", Label = label }).Forget();
    }
}
