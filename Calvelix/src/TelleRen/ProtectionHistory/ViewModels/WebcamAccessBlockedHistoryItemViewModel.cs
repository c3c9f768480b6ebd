using System;
using System.Globalization;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Domain.Analytics;

namespace TelleRen.ProtectionHistory.ViewModels;

/// <summary>
/// List entry for an app whose webcam access was blocked. It is never clickable.
/// </summary>
public class WebcamAccessBlockedHistoryItemViewModel : AppScreen, IProtectionHistoryItemViewModel
{
    public WebcamAccessBlockedHistoryItemViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        WebcamAccessBlockedHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        // AppName is passed as a format argument only when the app is known; unknown apps get a
        // title without it.
        Title = item.IsAppUnknown
            ? GetTranslation("Antivirus_ProtectionHistory_WebcamAccessBlockedAppUnknown_Title")
            : GetTranslation("Antivirus_ProtectionHistory_WebcamAccessBlocked_Title", item.AppName);
        Description = item.Time.ToLocalTime().ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Always null, so the preview view's click handler ignores these rows.
    /// </summary>
    public Func<Task>? ClickAction => null;

    public ITranslation Title { get; }

    public string Description { get; }
}
