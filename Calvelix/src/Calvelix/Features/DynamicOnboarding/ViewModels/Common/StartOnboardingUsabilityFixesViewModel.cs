/*
 * Start screen of onboarding that shows the products to be set up and whether this is day-1
 * onboarding. Activation copies the day-1 flag and a snapshot of the service's product progress
 * list. The start and exit commands each send an analytics event and then publish, on the UI
 * thread, either NextScreen or a request to show the exit dialog.
 */
using System.Collections.ObjectModel;
using Caliburn.Micro;
using Calvelix.Domain.Analytics;
using Calvelix.Application;
using Calvelix.Features.DynamicOnboarding.Managers;
using Calvelix.Features.DynamicOnboarding.Messages;
using Calvelix.Features.DynamicOnboarding.Models;
using Calvelix.Features.DynamicOnboarding.Services;
using Calvelix.Utilities;

namespace Calvelix.Features.DynamicOnboarding.ViewModels.Common;

public class StartOnboardingUsabilityFixesViewModel : AppScreen
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IOnboardingScreenService _onboardingScreenService;
    private readonly IDynamicOnboardingStateManager _dynamicsOnboardingStateManager;
    private bool _isDay1Onboarding;
    private ObservableCollection<OnboardingProductProgress> _products = new ObservableCollection<OnboardingProductProgress>();

    public StartOnboardingUsabilityFixesViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IOnboardingScreenService onboardingScreenService,
        IDynamicOnboardingStateManager dynamicsOnboardingStateManager
        )
        : base(eventAggregator, analyticsController)
    {
        _eventAggregator = eventAggregator;
        _onboardingScreenService = onboardingScreenService;
        _dynamicsOnboardingStateManager = dynamicsOnboardingStateManager;
    }
    
    public ObservableCollection<OnboardingProductProgress> Products
    {
        get => _products;
        set => Set(ref _products, value);
    }

    public bool IsDay1Onboarding
    {
        get => _isDay1Onboarding;
        set => Set(ref _isDay1Onboarding, value);
    }

    public async Task ExitOnboardingCommand()
    {
        SendStartScreenEvent("exit_setup");
        // The analytics event is fired without waiting before this request is published.
        await _eventAggregator.PublishOnUIThreadAsync(new ShowExitOnboardingDialog());
    }

    public async Task StartOnboardingCommand()
    {
        SendStartScreenEvent("start");
        await _eventAggregator.PublishOnUIThreadAsync(new NextScreen());
    }

    internal override Task ActivateAsync()
    {
        // The flag and the collection are refreshed only here, once per activation.
        IsDay1Onboarding = _dynamicsOnboardingStateManager.IsDay1Onboarding;
        Products = _onboardingScreenService.OnboardingProductProgresses.ToObservableCollection();

        return Task.CompletedTask;
    }

    private string GetAnalyticsAction()
    {
        // This reads the state manager at send time rather than the IsDay1Onboarding property set
        // during activation. A false value gives start_screen, and a true value gives
        // start_screen_day1.
        if (!_dynamicsOnboardingStateManager.IsDay1Onboarding)
        {
            return "start_screen";
        }
        
        return "start_screen_day1";
    }
    
    private void SendStartScreenEvent(string label)
    {
        // Forget is called instead of awaiting the event, so the commands continue straight to
        // publishing their message.
        AnalyticsController.TriggerOnboardingEvent(new EventData { Action = GetAnalyticsAction(), Label = label }).Forget();
    }
}
