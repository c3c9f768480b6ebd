/*
 * Provides the details screen for a scheduled-scan status change in the history. It shows the
 * existing scheduled scans view model under a fixed "scheduled scans" header. Opening this screen
 * passes the open event on to that embedded view model.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Scheduler.ViewModels;
using Calvelix.Application;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;

namespace TelleRen.ProtectionHistory.ViewModels;

public class ScheduledScanStatusChangedHistoryItemDetailsViewModel : AppScreen, IWithHeader
{
    public ScheduledScanStatusChangedHistoryItemDetailsViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController, ScheduledScansViewModel scheduledScansViewModel,
        ScheduledScanStatusChangedHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        ScheduledScansViewModel = scheduledScansViewModel;
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("Antivirus_Settings_ScheduledScans_Title")
        };
    }

    public ScheduledScansViewModel ScheduledScansViewModel { get; }
    public NavigationScreenHeaderModel HeaderModel { get; }

    internal override async Task ScreenOpened()
    {
        // Forwarding the call lets the embedded scheduled scans view model run its own loading, as
        // it would if it were opened as a screen directly.
        await ScheduledScansViewModel.ScreenOpened();
    }
}
