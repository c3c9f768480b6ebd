/*
 * Builds the details screen for a webcam protection status-change history entry, showing a
 * translated header and embedding a webcam protection toggle view model that is told when this
 * screen opens.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using TelleRen.WebcamProtection.ViewModels;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using TelleRen.Settings.ViewModels;

namespace TelleRen.ProtectionHistory.ViewModels;

public class WebcamProtectionStatusChangedHistoryItemDetailsViewModel : AppScreen, IWithHeader
{
    public WebcamProtectionStatusChangedHistoryItemDetailsViewModel(
        IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        WebcamProtectionToggleViewModel webcamProtectionToggleViewModel,
        WebcamProtectionStatusChangedHistoryItem item) : base(eventAggregator, analyticsController)
    {
        WebcamProtectionToggleViewModel = webcamProtectionToggleViewModel;
        // The header text is translated once here, when the screen is constructed.
        HeaderModel = new NavigationScreenHeaderModel { HeaderText = GetTranslation("Antivirus_Settings_WebcamProtection") };
    }

    public WebcamProtectionToggleViewModel WebcamProtectionToggleViewModel { get; }
    public NavigationScreenHeaderModel HeaderModel { get; }

    internal override async Task ScreenOpened()
    {
        // The open notification is forwarded to the embedded toggle, and this screen's open
        // completes only after the toggle's own open handling finishes.
        await WebcamProtectionToggleViewModel.ScreenOpened();
    }
}
