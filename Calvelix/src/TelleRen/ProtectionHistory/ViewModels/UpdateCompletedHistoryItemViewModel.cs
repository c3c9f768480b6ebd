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
using Calvelix.AntivirusService.Contracts.Update.Models;

namespace TelleRen.ProtectionHistory.ViewModels;

/// <summary>
/// List entry for a virus database update, titled by its outcome; when history items are
/// clickable it opens the update details.
/// </summary>
public class UpdateCompletedHistoryItemViewModel : AppScreen, IProtectionHistoryItemViewModel
{
    private readonly IAppNavigator _appNavigator;

    public UpdateCompletedHistoryItemViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppNavigator appNavigator,
        AntivirusOptions antivirusOptions,
        UpdateCompletedHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        // Any failure reason not listed falls back to the technical issue title. These keys are
        // separate from the details screen's, so a new reason needs an entry in both switches for
        // the two screens to agree.
        Title = GetTranslation(item.FailureReason switch
        {
            UpdateFailureReason.None => "Antivirus_ProtectionHistory_AntivirusUpdated_Title",
            UpdateFailureReason.DownloadError => "Antivirus_ProtectionHistory_UpdateFailedNoInternetConnection_Title",
            UpdateFailureReason.NoSpaceOnDevice => "Antivirus_ProtectionHistory_UpdateFailedNoDiskSpace_Title",
            _ => "Antivirus_ProtectionHistory_UpdateFailedTechnicalIssue_Title"
        });
        Description = item.Time.ToLocalTime().ToString(CultureInfo.InvariantCulture);
        // The same item is passed to the details screen, which derives its header, title and
        // description from FailureReason.
        ClickAction = antivirusOptions.AreHistoryItemsClickable
            ? () => _appNavigator.OpenScreen<UpdateCompletedHistoryItemDetailsViewModel>(RouterType.Modal, item)
            : null;
    }

    public Func<Task>? ClickAction { get; }

    public ITranslation Title { get; }

    public string Description { get; }
}
