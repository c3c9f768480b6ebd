/*
 * Builds one non-clickable list row for a blocked malicious download. It has a fixed translated
 * title and the entry's local time as invariant-culture text.
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.Domain.Analytics;

namespace TelleRen.ProtectionHistory.ViewModels;

public class MaliciousDownloadBlockedHistoryItemViewModel : AppScreen, IProtectionHistoryItemViewModel
{
    public MaliciousDownloadBlockedHistoryItemViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        MaliciousDownloadBlockedHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        Title = GetTranslation("Antivirus_ProtectionHistory_MaliciousDownloadLinkBlocked_Title");
        Description = item.Time.ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Always null, so this row type has no details screen.
    /// </summary>
    public Func<Task>? ClickAction => null;

    public ITranslation Title { get; }

    public string Description { get; }
}
