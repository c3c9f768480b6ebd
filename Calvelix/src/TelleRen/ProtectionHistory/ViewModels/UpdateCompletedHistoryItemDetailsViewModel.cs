using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.AntivirusService.Contracts.Update.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;

namespace TelleRen.ProtectionHistory.ViewModels;

/// <summary>
/// Details screen for a virus database update: what happened and, for a failed update, why.
/// </summary>
public class UpdateCompletedHistoryItemDetailsViewModel : AppScreen, IWithHeader
{
    public UpdateCompletedHistoryItemDetailsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        UpdateCompletedHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        // Only None counts as a successful update; every failure reason, listed or not, gets the
        // UpdateCompleted header.
        var isUpdated = item.FailureReason == UpdateFailureReason.None;
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation(isUpdated
                ? "Antivirus_ProtectionHistory_Updated_Details_Header"
                : "Antivirus_ProtectionHistory_UpdateCompleted_Details_Header")
        };

        // Each prefix needs both a _Title and a _Description key, e.g. the NotEnoughSpace prefix
        // with _Title and with _Description. Unlisted reasons show the technical issues text.
        var keyPrefix = item.FailureReason switch
        {
            UpdateFailureReason.None => "Antivirus_ProtectionHistory_Updated_Details",
            UpdateFailureReason.DownloadError => "Antivirus_ProtectionHistory_UpdateCompleted_Details_NoInternetConnection",
            UpdateFailureReason.NoSpaceOnDevice => "Antivirus_ProtectionHistory_UpdateCompleted_Details_NotEnoughSpace",
            _ => "Antivirus_ProtectionHistory_UpdateCompleted_Details_TechnicalIssues"
        };
        Title = GetTranslation(keyPrefix + "_Title");
        Description = GetTranslation(keyPrefix + "_Description");
    }

    public NavigationScreenHeaderModel HeaderModel { get; }

    public ITranslation Title { get; }

    public ITranslation Description { get; }
}
