/*
 * Offers links to help guides. Each of the six commands publishes a ShowBrowserMessage with its
 * own LinkType, and whatever handles that message decides what is opened. Publishing goes through
 * the base screen's PublishMessageSilently. Apart from the header, the screen keeps no state.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;

namespace Calvelix.Settings.ViewModels;

public class HelpGuidesViewModel : AppScreen, IWithHeader
{
    public HelpGuidesViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController)
        : base(eventAggregator, analyticsController)
    {
        HeaderModel = new NavigationScreenHeaderModel { HeaderText = GetTranslation(SettingsTexts.HelpGuidesHeader_Text) };

        // With AllowConcurrentExecutions a command stays executable while an earlier invocation is
        // still running, so each repeated click publishes another message instead of being
        // blocked.
        ShowConnectionIssuesGuideCommand = new AsyncRelayCommand(ShowConnectionIssuesGuide, AsyncRelayCommandOptions.AllowConcurrentExecutions);
        ShowTutorialGuideCommand = new AsyncRelayCommand(ShowTutorialGuide, AsyncRelayCommandOptions.AllowConcurrentExecutions);
        ShowIfConnectionSuccessfulGuideCommand = new AsyncRelayCommand(ShowIfConnectionSuccessfulGuide, AsyncRelayCommandOptions.AllowConcurrentExecutions);
        ShowTwoFaGuideCommand = new AsyncRelayCommand(ShowTwoFaGuide, AsyncRelayCommandOptions.AllowConcurrentExecutions);
        ShowWhitelisterGuideCommand = new AsyncRelayCommand(ShowWhitelisterGuide, AsyncRelayCommandOptions.AllowConcurrentExecutions);
        ShowMoreGuidesCommand = new AsyncRelayCommand(ShowMoreGuides, AsyncRelayCommandOptions.AllowConcurrentExecutions);
    }

    public IAsyncRelayCommand ShowConnectionIssuesGuideCommand { get; }

    public IAsyncRelayCommand ShowTutorialGuideCommand { get; }

    public IAsyncRelayCommand ShowIfConnectionSuccessfulGuideCommand { get; }

    public IAsyncRelayCommand ShowTwoFaGuideCommand { get; }

    public IAsyncRelayCommand ShowWhitelisterGuideCommand { get; }

    public IAsyncRelayCommand ShowMoreGuidesCommand { get; }

    public NavigationScreenHeaderModel HeaderModel { get; }

    /// <summary>
    /// All six handlers have the same shape and differ only in the LinkType they pass, so a new
    /// guide needs a handler like this one plus a command built in the constructor.
    /// </summary>
    private async Task ShowConnectionIssuesGuide()
    {
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.HelpConnectionIssues));
    }

    private async Task ShowTutorialGuide()
    {
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.HelpTutorials));
    }

    private async Task ShowIfConnectionSuccessfulGuide()
    {
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.HelpConnectionSuccess));
    }

    private async Task ShowTwoFaGuide()
    {
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.HelpTwoFa));
    }

    private async Task ShowWhitelisterGuide()
    {
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.HelpWhitelister));
    }

    private async Task ShowMoreGuides()
    {
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.HelpMoreGuides));
    }
}
