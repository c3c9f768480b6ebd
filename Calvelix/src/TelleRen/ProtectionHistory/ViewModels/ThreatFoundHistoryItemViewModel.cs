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

namespace TelleRen.ProtectionHistory.ViewModels;

/// <summary>
/// List entry for a threat found by real-time protection; when history items are clickable it
/// opens the threat details.
/// </summary>
public class ThreatFoundHistoryItemViewModel : AppScreen, IProtectionHistoryItemViewModel
{
    private readonly IAppNavigator _appNavigator;

    public ThreatFoundHistoryItemViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppNavigator appNavigator,
        AntivirusOptions antivirusOptions,
        ThreatFoundHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        // The title is the same for every threat; the file and threat type appear only in the
        // details screen.
        Title = GetTranslation("Antivirus_ProtectionHistory_RealtimeProtectionThreatFound_Title");
        Description = item.Time.ToLocalTime().ToString(CultureInfo.InvariantCulture);
        // The item is handed to the details screen, whose constructor takes it as its last
        // argument.
        ClickAction = antivirusOptions.AreHistoryItemsClickable
            ? () => _appNavigator.OpenScreen<ThreatFoundHistoryItemDetailsViewModel>(RouterType.Modal, item)
            : null;
    }

    public Func<Task>? ClickAction { get; }

    public ITranslation Title { get; }

    public string Description { get; }
}
