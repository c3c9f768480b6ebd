/*
 * Settings screen for webcam protection. It hosts the toggle view model, a header with a localized
 * title, and one link command that opens the webcam protection guide in a browser. When the screen
 * opens, the call is passed on to the toggle view model so it can update itself.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using TelleRen.Settings.ViewModels;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using System.Windows.Input;
using LinkType = Calvelix.Common.Browsing.Messages.LinkType;

namespace TelleRen.WebcamProtection.ViewModels;

public class WebcamProtectionSettingsViewModel :
    AppScreen,
    IWithHeader
{
    public WebcamProtectionSettingsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        WebcamProtectionToggleViewModel webcamProtectionToggleViewModel)
        : base(eventAggregator, analyticsController)
    {
        WebcamProtectionToggleViewModel = webcamProtectionToggleViewModel;

        // The view binds to this collection, and its single command opens the guide; the command's
        // parameter is ignored.
        LinkCommands = new List<ICommand>(1)
        {
            new AsyncRelayCommand(async _ => await OpenGuide())
        };

        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("Antivirus_Settings_WebcamProtection")
        };
    }

    public WebcamProtectionToggleViewModel WebcamProtectionToggleViewModel { get; }
    public ICollection<ICommand> LinkCommands { get; }

    public NavigationScreenHeaderModel HeaderModel { get; }

    internal override async Task ScreenOpened()
    {
        // The toggle is a child model, so it only learns that the screen opened through this
        // forward.
        await WebcamProtectionToggleViewModel.ScreenOpened();
    }

    private async Task OpenGuide()
    {
        // The request is published on the UI thread for a ShowBrowserMessage handler to open the
        // link.
        await EventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.WebcamProtection));
    }
}
