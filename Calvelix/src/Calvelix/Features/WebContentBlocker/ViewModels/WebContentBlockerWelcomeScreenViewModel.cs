/*
 * Shows the intro screen of the web content blocker setup. It builds a header with an empty title
 * and a close analytics event, plus three translated benefit lines. Activation records a screen
 * view. The single command records a button click and then opens the device-naming screen as a
 * modal.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Common.Analytics.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Routing.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Utilities;

namespace Calvelix.Features.WebContentBlocker.ViewModels;

public class WebContentBlockerWelcomeScreenViewModel : AppScreen, IWithHeader
{
    private readonly IAppNavigator _appNavigator;

    public WebContentBlockerWelcomeScreenViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        // EmptyTranslation leaves the header without a title. The close action is tracked under
        // the same "web_content_blocker_intro" action that the screen view and button click use.
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = new EmptyTranslation(),
            CloseAnalyticsModel = new AnalyticsModel
            {
                Action = "web_content_blocker_intro",
                Label = "close"
            }
        };
        OpenNextScreenCommand = new AsyncRelayCommand(OpenNextScreen);
        var benefits = new BindableCollection<string>();
        // The collection stores each translation's Text, looked up by resource key name, so it
        // holds display strings fixed at construction.
        benefits.Add(GetTranslation(nameof(Texts.WebContentBlocker_BlockAccessToAdultContent)).Text);
        benefits.Add(GetTranslation(nameof(Texts.WebContentBlocker_ManageWebAccess)).Text);
        benefits.Add(GetTranslation(nameof(Texts.WebContentBlocker_LockTheFeature)).Text);
        WebContentBlockerBenefitsKeys = benefits;
    }

    public BindableCollection<string> WebContentBlockerBenefitsKeys { get; }

    public AsyncRelayCommand OpenNextScreenCommand { get; }

    public NavigationScreenHeaderModel HeaderModel { get; }

    internal override Task ActivateAsync()
    {
        // The analytics call is not awaited, so activation finishes at once whether or not the
        // event is sent.
        AnalyticsController.TriggerScreenViewEvent("web_content_blocker_intro").Forget();
        return Task.CompletedTask;
    }

    private async Task OpenNextScreen()
    {
        AnalyticsController.TriggerButtonClickEvent("web_content_blocker_intro", "set_up_this_device").Forget();
        // The click event fires before navigation. Navigation is awaited, so the command stays
        // busy until the modal open returns.
        await _appNavigator.OpenScreen<WebContentBlockerNameDeviceViewModel>(RouterType.Modal);
    }
}
