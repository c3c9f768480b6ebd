/*
 * Shows the upgrade screen for the web content blocker, listing translated benefit texts and
 * offering one button that opens the subscription order page. The button logs a click and
 * publishes a browser message tagged with the web content blocker source. It then returns to the
 * previous router.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.Analytics;
using Calvelix.Common.Analytics.Models;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Utilities;
using System.Threading.Tasks;

namespace Calvelix.Features.WebContentBlocker.ViewModels;

public class WebContentBlockerPayWallScreenViewModel : AppScreen, IWithHeader
{
    private const string ScreenName = "web_content_blocker_upgrade";

    private readonly IAppNavigator _appNavigator;

    public WebContentBlockerPayWallScreenViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        // The header has a close analytics model but no step details and an empty title.
        HeaderModel = new NavigationScreenHeaderModel
        {
            CloseAnalyticsModel = new AnalyticsModel
            {
                Action = ScreenName, Label = "close"
            },
            HeaderText = new EmptyTranslation()
        };

        OpenBrowserCommand = new AsyncRelayCommand(OpenBrowser);
        // Despite the property name, the list holds the translated Text of each key, fixed once at
        // construction in this order.
        WebContentBlockerBenefitsKeys = new BindableCollection<string>
        {
            GetTranslation("WebContentBlocker_BlockAccessToAdultContent").Text,
            GetTranslation("WebContentBlocker_ManageWebAccess").Text,
            GetTranslation("WebContentBlocker_LockTheFeature").Text,
        };
    }

    public BindableCollection<string> WebContentBlockerBenefitsKeys { get; }

    public AsyncRelayCommand OpenBrowserCommand { get; }
    
    public NavigationScreenHeaderModel HeaderModel { get; }

    internal override Task ActivateAsync()
    {
        // Logs only the screen view; the returned task is already complete.
        AnalyticsController.TriggerScreenViewEvent(ScreenName).Forget();
        return Task.CompletedTask;
    }
    
    private async Task OpenBrowser()
    {
        AnalyticsController.TriggerButtonClickEvent(ScreenName, "upgrade_to_one").Forget();
        // The browser message is awaited before navigating back, so the screen leaves only after
        // publishing finishes.
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.OrderSubscription, source: BrowserMessageSource.WebContentBlocker));
        await _appNavigator.GoToPreviousRouter();
    }
}
