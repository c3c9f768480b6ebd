/*
 * Builds one non-clickable list row for a blocked malicious-address entry. The title is chosen
 * from the entry's first content category, and the description is the local entry time in
 * invariant-culture text.
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.AntivirusService.Contracts.NetProtection.Models;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.Domain.Analytics;

namespace TelleRen.ProtectionHistory.ViewModels;

public class MaliciousAddressBlockedHistoryItemViewModel : AppScreen, IProtectionHistoryItemViewModel
{
    public MaliciousAddressBlockedHistoryItemViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        MaliciousAddressBlockedHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        Title = FormatTitle(item);
        Description = item.Time.ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Expression-bodied and always null, so these rows never open a details screen.
    /// </summary>
    public Func<Task>? ClickAction => null;

    public ITranslation Title { get; }

    public string Description { get; }

    private ITranslation FormatTitle(MaliciousAddressBlockedHistoryItem item)
    {
        // Only the first category decides the title, so [Phishing, Malware] gives the phishing
        // title. Categories other than the three listed get the generic malicious-website title.
        // CategoryTypes must hold at least one entry, because First throws on an empty sequence.
        return item.CategoryTypes.First() switch
        {
            WebContentCategory.Malware => GetTranslation("Antivirus_ProtectionHistory_MalwareWebsiteBlocked_Title"),
            WebContentCategory.Phishing => GetTranslation("Antivirus_ProtectionHistory_PhishingWebsiteBlocked_Title"),
            WebContentCategory.Spam => GetTranslation("Antivirus_ProtectionHistory_SpamWebsiteBlocked_Title"),
            _ => GetTranslation("Antivirus_ProtectionHistory_MaliciousWebsiteBlocked_Title"),
        };
    }
}
