/*
 * Builds the modal details screen for a real-time protection status change. It hosts the injected
 * RealtimeProtectionToggleViewModel under a translated real-time protection header and passes its
 * own ScreenOpened call on to that toggle.
 */
using Caliburn.Micro;
using TelleRen.RealtimeProtection.ViewModels;
using Calvelix.Application;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using TelleRen.Settings.ViewModels;

namespace TelleRen.ProtectionHistory.ViewModels;

public class RealtimeProtectionStatusChangedHistoryItemDetailsViewModel : AppScreen, IWithHeader
{
    public RealtimeProtectionStatusChangedHistoryItemDetailsViewModel(
        IEventAggregator eventAggregator, 
        IAnalyticsController analyticsController,
        RealtimeProtectionToggleViewModel realtimeProtectionToggleViewModel,
        RealtimeProtectionStatusChangedHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        RealtimeProtectionToggleViewModel = realtimeProtectionToggleViewModel;
        HeaderModel = new NavigationScreenHeaderModel()
        {
            HeaderText = GetTranslation("Antivirus_Settings_RealtimeProtection_Title")
        };
    }

    /// <summary>
    /// Exposed so the view can bind the embedded toggle; this screen holds no other state besides
    /// the header.
    /// </summary>
    public RealtimeProtectionToggleViewModel RealtimeProtectionToggleViewModel { get; }

    public NavigationScreenHeaderModel HeaderModel { get; }

    /// <summary>
    /// The toggle receives the same ScreenOpened call as this screen, and this override waits for
    /// it to finish.
    /// </summary>
    internal override async Task ScreenOpened()
    {
        await RealtimeProtectionToggleViewModel.ScreenOpened();
    }
}
