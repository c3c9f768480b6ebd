/*
 * Final onboarding screen that summarizes progress per product and reports how onboarding ended.
 * Activation logs a view event and copies the service's product progress list into Products, from
 * which the completed and partially completed flags are derived. The finish command sends a
 * closing analytics event, then publishes NextScreen on the UI thread. The event's action depends
 * on whether this is day-1 onboarding, and its label depends on how many products completed.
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

public class OnboardingCompletedUsabilityFixesViewModel : AppScreen
{
    private readonly IEventAggregator _eventAggregator;
    private readonly IOnboardingScreenService _onboardingScreenService;
    private readonly IDynamicOnboardingStateManager _dynamicsOnboardingStateManager;
    private bool _isOnboardingCompletedPartial;
    private bool _isOnboardingCompleted;
    private ObservableCollection<OnboardingProductProgress> _products = new ObservableCollection<OnboardingProductProgress>();

    public OnboardingCompletedUsabilityFixesViewModel(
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
    
    public bool IsOnboardingCompleted
    {
        get => _isOnboardingCompleted;
        set => Set(ref _isOnboardingCompleted, value);
    }
    
    public bool IsOnboardingCompletedPartial
    {
        get => _isOnboardingCompletedPartial;
        set => Set(ref _isOnboardingCompletedPartial, value);
    }

    public Task FinishOnboardingCommand()
    {
        SendFinishScreenAnalyticEvent();
        return _eventAggregator.PublishOnUIThreadAsync(new NextScreen());
    }

    internal override Task ActivateAsync()
    {
        AnalyticsController.TriggerOnboardingEvent(new EventData { Action = "final_screen", Label = "view"}).Forget();
        
        // Each activation builds a new collection and assigns it through the property setter,
        // replacing the previous one.
        Products = _onboardingScreenService.OnboardingProductProgresses.ToObservableCollection();
        
        // With no products, both flags keep their current values, which are false on a fresh
        // instance.
        if (!Products.Any())
        {
            return Task.CompletedTask;
        }
        
        // For example, 2 of 3 products completed gives completed false and partial true. 3 of 3
        // gives true and false, and 0 of 3 gives false and false.
        IsOnboardingCompleted = Products.All(a => a.IsCompleted);
        IsOnboardingCompletedPartial = !IsOnboardingCompleted && Products.Any(a => a.IsCompleted);
        
        return Task.CompletedTask;
    }
    
    private void SendFinishScreenAnalyticEvent()
    {
        var action = _dynamicsOnboardingStateManager.IsDay1Onboarding ? "final_screen_day1" : "final_screen";
        var label = GetOnboardingLabel();
        AnalyticsController.TriggerOnboardingEvent(new EventData { Action = action, Label = label }).Forget();
    }

    private string GetOnboardingLabel()
    {
        // This reads the service list at send time rather than Products. On an empty list All
        // returns true, so the label comes from the all-completed branch.
        if (_onboardingScreenService.OnboardingProductProgresses.All(a => a.IsCompleted))
        {
            return GetCompletedProductsAnalyticsLabel();
        }

        return _onboardingScreenService.OnboardingProductProgresses.Any(a => a.IsCompleted) ? "done_some_products" : "done_no_products";
    }

    private string GetCompletedProductsAnalyticsLabel()
    {
        // Outside day 1 the label is done_all_products. On day 1 it is done_all_products_several
        // for several products and done_all_products_one for a single product.
        if (!_dynamicsOnboardingStateManager.IsDay1Onboarding)
        {
            return "done_all_products";
        }
        
        if (!_dynamicsOnboardingStateManager.IsSingleProductOnboarding)
        {
            return "done_all_products_several";
        }

        return "done_all_products_one";
    }
}
