/*
 * Runs the first of two setup steps, where the user names the device. DeviceName is seeded from
 * the onboarding state tracker, and every distinct value is written back to it. The tracker
 * therefore holds the latest entry even when that entry fails validation. Next validates the name
 * and opens the category selection screen only if it is valid. The composite disposable owns the
 * property and its subscription until Dispose.
 */
using Calvelix.Common.Analytics;
using Calvelix.Common.Analytics.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.ReactiveProperty;
using Calvelix.Common.Routing.Services;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Domain.Analytics;
using Calvelix.Features.WebContentBlocker.StateTrackers;
using Calvelix.Features.WebContentBlocker.Validation;
using Calvelix.Utilities;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Reactive.Bindings;
using Reactive.Bindings.Disposables;
using Reactive.Bindings.Extensions;
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Calvelix.Features.WebContentBlocker.ViewModels;

public class WebContentBlockerNameDeviceViewModel : AppScreen, IWithFooter, IWithHeader, IDisposable
{
    private const string ScreenName = "web_content_blocker_setup1";

    /// <summary>
    /// Released in Dispose; it holds DeviceName and its tracker subscription.
    /// </summary>
    private readonly CompositeDisposable _compositeDisposable = new();
    private readonly IAppNavigator _appNavigator;
    private readonly IViewModelProvider _viewModelProvider;

    public WebContentBlockerNameDeviceViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppNavigator appNavigator,
        IViewModelProvider viewModelProvider,
        IWebContentBlockerOnboardingStateTracker onboardingStateTracker)
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        _viewModelProvider = viewModelProvider;

        HeaderModel = new NavigationScreenHeaderModel
        {
            StepDetails = new StepDetails
            {
                CurrentStep = 1, TotalSteps = 2
            },
            HeaderText = new StaticTranslation(UntranslatableTexts.StepOneOfTwo),
            CloseAnalyticsModel = new AnalyticsModel
            {
                Action = ScreenName, Label = "close"
            }
        };

        FooterModel = new NavigationScreenFooterModel
        {
            PrimaryAction = (GetTranslation("Next"), OpenNextScreen)
        };

        // DistinctUntilChanged skips repeated values, and RaiseLatestValueOnSubscribe sends the
        // current value to each new subscriber. IgnoreInitialValidationError keeps the seeded
        // value from showing an error before the user edits it.
        DeviceName = new ValidatableReactiveProperty<string>(
            onboardingStateTracker.State.Value.DeviceName,
            DeviceNameValidator.Validate,
            ReactivePropertyMode.DistinctUntilChanged | ReactivePropertyMode.RaiseLatestValueOnSubscribe | ReactivePropertyMode.IgnoreInitialValidationError).AddTo(_compositeDisposable);

        // Because of RaiseLatestValueOnSubscribe, this subscription fires once at construction
        // with the seeded name and writes it straight back to the tracker.
        DeviceName
            .Subscribe(deviceName => onboardingStateTracker.UpdateDeviceName(deviceName))
            .AddTo(_compositeDisposable);
    }

    public ValidatableReactiveProperty<string> DeviceName { get; }

    public void Dispose()
    {
        _compositeDisposable.Dispose();
    }

    public NavigationScreenFooterModel FooterModel { get; }

    public NavigationScreenHeaderModel HeaderModel { get; }

    internal override Task ActivateAsync()
    {
        AnalyticsController.TriggerScreenViewEvent(ScreenName).Forget();
        return Task.CompletedTask;
    }

    private async Task OpenNextScreen()
    {
        // The click is logged before validation, so rejected attempts are counted too.
        AnalyticsController.TriggerButtonClickEvent(ScreenName, "next").Forget();

        // An invalid name keeps the user on this screen; Validate's result is the only gate before
        // navigation.
        if (!DeviceName.Validate())
        {
            return;
        }

        await _appNavigator.OpenScreen(_viewModelProvider.GetForView<WebContentBlockerSelectCategoriesViewModel>());
    }
}
