/*
 * Builds one list row for an antivirus-repaired history entry, with a translated title, the entry
 * time as text, and an optional click action. When clicks are enabled, the action wraps the item's
 * Time in an AntivirusSetupModel and opens the repaired-details screen as a modal. Everything is
 * set once in the constructor.
 */
using Caliburn.Micro;
using TelleRen.Common.Options;
using TelleRen.ProtectionHistory.Models;
using Calvelix.Application;
using Calvelix.Application.Languages;
using Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;
using Calvelix.Domain.Analytics;
using Calvelix.Routing.Models;
using Calvelix.Common.Routing.Services;

namespace TelleRen.ProtectionHistory.ViewModels;

public class AntivirusRepairedHistoryItemViewModel : AppScreen, IProtectionHistoryItemViewModel
{
    private readonly IAppNavigator _appNavigator;

    public AntivirusRepairedHistoryItemViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppNavigator appNavigator,
        AntivirusOptions antivirusOptions,
        AntivirusRepairedHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        // The text is invariant-culture, month first and 24-hour, e.g. "06/15/2009 13:45:30",
        // whatever the interface language.
        Description = item.Time.ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture);
        Title = GetTranslation("Antivirus_ProtectionHistory_AntivirusRepaired_Title");
        ClickAction = antivirusOptions.AreHistoryItemsClickable ? OpenDetails(item) : null;
    }

    public Func<Task>? ClickAction { get; }

    public ITranslation Title { get; }

    public string Description { get; }

    private Func<Task> OpenDetails(AntivirusRepairedHistoryItem item)
    {
        return async () =>
        {
            // The repaired row reuses AntivirusSetupModel, the same model type the installed row
            // sends, and fills only Time.
            var model = new AntivirusSetupModel
            {
                Time = item.Time
            };
            await _appNavigator.OpenScreen<AntivirusRepairedHistoryItemDetailsViewModel>(RouterType.Modal, model);
        };
    }
}
