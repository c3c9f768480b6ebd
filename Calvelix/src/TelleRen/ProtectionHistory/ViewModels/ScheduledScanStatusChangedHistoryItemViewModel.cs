using System;
using System.Globalization;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Common.Options;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Routing.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace TelleRen.ProtectionHistory.ViewModels;

/// <summary>
/// List entry for a scheduled scan switched on or off; when history items are clickable it opens
/// the scheduled scan details.
/// </summary>
public class ScheduledScanStatusChangedHistoryItemViewModel : AppScreen, IProtectionHistoryItemViewModel
{
    private readonly IAppNavigator _appNavigator;

    public ScheduledScanStatusChangedHistoryItemViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppNavigator appNavigator,
        AntivirusOptions antivirusOptions,
        ScheduledScanStatusChangedHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        // Every scan type other than Full gets the quick scheduled scan wording, not only Quick.
        Title = GetTranslation(item.ScanType == ScanType.Full
            ? item.IsEnabled ? "Antivirus_ProtectionHistory_FullScheduledScanTurnedOn_Title" : "Antivirus_ProtectionHistory_FullScheduledScanTurnedOff_Title"
            : item.IsEnabled ? "Antivirus_ProtectionHistory_QuickScheduledScanTurnedOn_Title" : "Antivirus_ProtectionHistory_QuickScheduledScanTurnedOff_Title");
        // Local time in invariant culture, matching the other history rows.
        Description = item.Time.ToLocalTime().ToString(CultureInfo.InvariantCulture);
        // The history item itself is the navigation argument for the details screen.
        ClickAction = antivirusOptions.AreHistoryItemsClickable
            ? () => _appNavigator.OpenScreen<ScheduledScanStatusChangedHistoryItemDetailsViewModel>(RouterType.Modal, item)
            : null;
    }

    public Func<Task>? ClickAction { get; }

    public ITranslation Title { get; }

    public string Description { get; }
}
