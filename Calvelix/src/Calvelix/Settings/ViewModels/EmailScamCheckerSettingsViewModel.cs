/*
 * Backs the email scam checker settings screen, whose header carries a beta badge. One command
 * records an analytics button click and asks for the apps link to open in a browser. A one-element
 * array holds the command that opens the privacy policy. The injected settings model supplies the
 * analytics action value, which is used both for the screen-view event and for the button click.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Settings.Models;
using Calvelix.Utilities;

namespace Calvelix.Settings.ViewModels;

public class EmailScamCheckerSettingsViewModel : AppScreen, IWithHeader
{
    private readonly EmailScamCheckerSettingsModel _emailScamCheckerSettingsModel;

    public EmailScamCheckerSettingsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        EmailScamCheckerSettingsModel emailScamCheckerSettingsModel)
        : base(eventAggregator, analyticsController)
    {
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation(SettingsTexts.EmailScamChecker_Settings_Header),
            BadgeText = new StaticTranslation(UntranslatableTexts.Beta_Badge_Text)
        };
        OpenDownloadChromeExtensionCommand = new AsyncRelayCommand(OpenDownloadChromeExtension);
        _emailScamCheckerSettingsModel = emailScamCheckerSettingsModel;
        OpenPrivacyPolicyCommands =
        [
            new AsyncRelayCommand(OpenPrivacyPolicy)
        ];
    }

    public IAsyncRelayCommand[] OpenPrivacyPolicyCommands { get; set; }

    public IAsyncRelayCommand OpenDownloadChromeExtensionCommand { get; set; }

    public NavigationScreenHeaderModel HeaderModel { get; }

    internal override Task ActivateAsync()
    {
        // Fires on each activation; the analytics task is discarded through Forget, so activation
        // does not wait on it.
        AnalyticsController.TriggerScreenViewEvent(_emailScamCheckerSettingsModel.AnalyticsActionValue).Forget();
        return Task.CompletedTask;
    }

    private Task OpenDownloadChromeExtension()
    {
        AnalyticsController.TriggerButtonClickEvent(_emailScamCheckerSettingsModel.AnalyticsActionValue, "download_chrome_extension").Forget();
        // The publish task is not awaited, so the command completes as soon as the message has
        // been handed to the event aggregator.
        EventAggregator.PublishOnCurrentThreadAsync(new ShowBrowserMessage(LinkType.Apps));

        return Task.CompletedTask;
    }

    private Task OpenPrivacyPolicy()
    {
        // Publishes the privacy policy link type without awaiting, in the same way as the download
        // command.
        EventAggregator.PublishOnCurrentThreadAsync(new ShowBrowserMessage(LinkType.PrivacyPolicy));
        return Task.CompletedTask;
    }
}
