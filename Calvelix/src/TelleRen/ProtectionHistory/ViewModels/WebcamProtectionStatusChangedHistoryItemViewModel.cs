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
/// List entry for webcam protection switched on or off; when history items are clickable it opens
/// the webcam protection details.
/// </summary>
public class WebcamProtectionStatusChangedHistoryItemViewModel : AppScreen, IProtectionHistoryItemViewModel
{
    private readonly IAppNavigator _appNavigator;

    public WebcamProtectionStatusChangedHistoryItemViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppNavigator appNavigator,
        AntivirusOptions antivirusOptions,
        WebcamProtectionStatusChangedHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        // Only IsOn and Time are read from the item for this row.
        Title = GetTranslation(item.IsOn
            ? "Antivirus_ProtectionHistory_WebcamProtectionTurnedOn_Title"
            : "Antivirus_ProtectionHistory_WebcamProtectionTurnedOff_Title");
        Description = item.Time.ToLocalTime().ToString(CultureInfo.InvariantCulture);
        // The item is passed along, but the details screen ignores it, so every entry opens the
        // same toggle screen.
        ClickAction = antivirusOptions.AreHistoryItemsClickable
            ? () => _appNavigator.OpenScreen<WebcamProtectionStatusChangedHistoryItemDetailsViewModel>(RouterType.Modal, item)
            : null;
    }

    public Func<Task>? ClickAction { get; }

    public ITranslation Title { get; }

    public string Description { get; }
}
