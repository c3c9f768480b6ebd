/*
 * Tracks whether an onboarding flow or an onboarding survey is in progress by handling event
 * aggregator messages and exposing the result as read-only flags. Both start messages set
 * IsOnboardingActive, and every end, reset or survey-completed message clears it. A survey and a
 * product onboarding therefore share one flag, and ending either one clears it for both. Ending
 * onboarding is announced again as DynamicOnboardingEnded, and a reset sends the user to the
 * generic locations tab. The VPN notification manager reads IsOnboardingActive to decide whether
 * to show its dialog.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Domain.Locations;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Locations.Messages;

namespace Calvelix.Features.DynamicOnboarding.Managers;

public class DynamicOnboardingStateManager : IDynamicOnboardingStateManager,
    IHandle<StartOnboarding>,
    IHandle<EndOnboarding>,
    IHandle<OnboardingReset>,
    IHandle<StartOnboardingSurvey>,
    IHandle<EndOnboardingSurvey>,
    IHandle<OnboardingSurveyCompleted>
{
    private readonly IEventAggregator _eventAggregator;
    public bool IsOnboardingActive { get; private set; }
    public bool IsSingleProductOnboarding { get; private set; }
    public bool IsDay1Onboarding { get; private set; }

    public DynamicOnboardingStateManager(IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }

    public async Task HandleAsync(EndOnboarding message, CancellationToken cancellationToken)
    {
        SetOnboardingState(false);
        // The flag is cleared before publishing, so handlers of DynamicOnboardingEnded already see
        // onboarding as inactive. IsResetMode is passed along unchanged.
        await _eventAggregator.PublishOnCurrentThreadAsync(new DynamicOnboardingEnded { IsResetMode = message.IsResetMode }, cancellationToken);
    }

    public Task HandleAsync(EndOnboardingSurvey message, CancellationToken cancellationToken)
    {
        SetOnboardingState(false);
        return Task.CompletedTask;
    }

    public async Task HandleAsync(OnboardingReset message, CancellationToken cancellationToken)
    {
        SetOnboardingState(false);
        // Unlike the end notice, this message is dispatched to handlers on the UI thread.
        await _eventAggregator.PublishOnUIThreadAsync(new NavigateToLocationsTab { LocationType = LocationType.Generic }, cancellationToken);
    }

    public Task HandleAsync(OnboardingSurveyCompleted message, CancellationToken cancellationToken)
    {
        SetOnboardingState(false);
        return Task.CompletedTask;
    }

    public Task HandleAsync(StartOnboarding message, CancellationToken cancellationToken)
    {
        SetOnboardingState(true);
        // True only for exactly one product. For example, a list holding just VPN sets it, and VPN
        // plus Antivirus clears it.
        IsSingleProductOnboarding = message.OnboardingProducts.Count == 1;
        IsDay1Onboarding = message.IsDay1Onboarding;
        return Task.CompletedTask;
    }

    public Task HandleAsync(StartOnboardingSurvey message, CancellationToken cancellationToken)
    {
        SetOnboardingState(true);
        return Task.CompletedTask;
    }

    private void SetOnboardingState(bool value)
    {
        IsOnboardingActive = value;
    }
}
