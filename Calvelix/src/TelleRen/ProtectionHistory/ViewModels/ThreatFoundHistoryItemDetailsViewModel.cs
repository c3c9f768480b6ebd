using System.Globalization;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;

namespace TelleRen.ProtectionHistory.ViewModels;

/// <summary>
/// Details screen for a threat found by real-time protection: the file, its path and the threat
/// type.
/// </summary>
public class ThreatFoundHistoryItemDetailsViewModel : AppScreen, IWithHeader
{
    public ThreatFoundHistoryItemDetailsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        ThreatFoundHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        // The header shows only the date, with no time, in the invariant long-date pattern, so day
        // and month names stay in English whatever the UI language.
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("Antivirus_ProtectionHistory_ThreatFound_Header", item.Time.ToLocalTime().ToString("D", CultureInfo.InvariantCulture))
        };
        Title = GetTranslation("Antivirus_ProtectionHistory_ThreatFound_Details_Title");
        Description = GetTranslation("Antivirus_ProtectionHistory_ThreatFound_Details_Description");
        // File name, path and threat type are shown as stored in the item, untranslated.
        FileName = item.FileName;
        ThreatPath = item.ThreatPath;
        ThreatType = item.ThreatType;
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    public ITranslation Title { get; }

    public ITranslation Description { get; }

    public string FileName { get; }

    public string ThreatPath { get; }

    public string ThreatType { get; }
}
