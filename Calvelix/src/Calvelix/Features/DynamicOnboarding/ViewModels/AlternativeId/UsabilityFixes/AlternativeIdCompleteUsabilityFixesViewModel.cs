/*
 * Backs the completion screen of the alternative email setup. On activation it reads the service's
 * completion status into the inherited CompletionStatus and its alternative address into AltEmail.
 * AltEmail stays null when the service has no context. The after-command hooks only send analytics
 * events under the "altid_final_screen" action, labelled "continue" or "exit_setup".
 */
using Caliburn.Micro;
using FluentResults;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Features.DynamicOnboarding.Services.AlternativeId;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.AlternativeId.UsabilityFixes;

public class AlternativeIdCompleteUsabilityFixesViewModel : OnboardingFeatureBaseViewModel
{
    private readonly IAlternativeIdOnboardingService _alternativeIdOnboardingService;

    private string _altEmail;

    public AlternativeIdCompleteUsabilityFixesViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IOnboardingScreenService onboardingScreenService,
        IAlternativeIdOnboardingService alternativeIdOnboardingService)
        : base(eventAggregator, analyticsController, onboardingScreenService)
    {
        _alternativeIdOnboardingService = alternativeIdOnboardingService;
    }

    public string AltEmail
    {
        get => _altEmail;
        set => Set(ref _altEmail, value);
    }

    public override Task Activate()
    {
        CompletionStatus = _alternativeIdOnboardingService.CompletionStatus;
        AltEmail = _alternativeIdOnboardingService.Context?.AltEmail;

        return Task.CompletedTask;
    }

    public override Task AfterPrimaryCommand()
    {
        SendAltIdCompleteScreenEvent("continue");

        return Task.CompletedTask;
    }

    public override Task AfterExitCommand()
    {
        SendAltIdCompleteScreenEvent("exit_setup");

        return Task.CompletedTask;
    }

    private void SendAltIdCompleteScreenEvent(string action)
    {
        // The analytics task is not awaited, so each hook returns a completed task without waiting
        // for the event to be sent.
        AnalyticsController.TriggerOnboardingEvent(new EventData
        {
            Action = "altid_final_screen",
            Label = action
        }).Forget();
    }
}
