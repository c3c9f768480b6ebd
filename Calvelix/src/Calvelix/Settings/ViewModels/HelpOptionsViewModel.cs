/*
 * Help options screen with two actions. CollectDiagnostics navigates to the send-diagnostics
 * screen, and GetInstantHelp publishes a browser message for the chat link. Neither action keeps
 * state, and the header text is translated once in the constructor.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Routing.Models;

namespace Calvelix.Settings.ViewModels;

public class HelpOptionsViewModel : AppScreen, IWithHeader
{
    private readonly IAppNavigator _appNavigator;

    public HelpOptionsViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        HeaderModel = new NavigationScreenHeaderModel { HeaderText = GetTranslation(SettingsTexts.HelpSettingsScreen_FindSolution_Button_Title_Text) };
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    public async Task CollectDiagnostics()
    {
        // The target screen is named only by its type argument.
        await _appNavigator.OpenScreen<SendDiagnosticsViewModel>();
    }

    public async Task GetInstantHelp()
    {
        // Goes through PublishMessageSilently, as the guide links on the other help screens do.
        await PublishMessageSilently(new ShowBrowserMessage(LinkType.ChatWithUs));
    }
}
