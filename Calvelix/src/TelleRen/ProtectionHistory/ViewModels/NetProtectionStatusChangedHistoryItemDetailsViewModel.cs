/*
 * Builds the modal details screen for a web-protection status change. Instead of showing the
 * recorded change, it hosts the injected NetProtectionToggleViewModel under a translated
 * web-protection header, and it passes its own ScreenOpened call on to that toggle.
 */
using Caliburn.Micro;
using TelleRen.NetProtection.ViewModels;
using Calvelix.Application;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;

namespace TelleRen.ProtectionHistory.ViewModels;

public class NetProtectionStatusChangedHistoryItemDetailsViewModel : AppScreen, IWithHeader
{
    public NetProtectionStatusChangedHistoryItemDetailsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        NetProtectionToggleViewModel netProtectionToggleViewModel,
        NetProtectionStatusChangedHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        NetProtectionToggleViewModel = netProtectionToggleViewModel;
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("Antivirus_Settings_WebProtection_Title")
        };
    }

    public NetProtectionToggleViewModel NetProtectionToggleViewModel { get; }

    public NavigationScreenHeaderModel HeaderModel { get; }

    /// <summary>
    /// The embedded toggle gets the same ScreenOpened call as this screen, and that call is awaited
    /// before this override completes.
    /// </summary>
    internal override async Task ScreenOpened()
    {
        await NetProtectionToggleViewModel.ScreenOpened();
    }
}
