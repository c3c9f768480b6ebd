/*
 * Builds one list row for an antivirus-installed history entry: a translated title, the entry time
 * as text, and a click action that opens the installed-details screen as a modal. All values are
 * set once in the constructor. OpenDetails copies only the item's Time into a new
 * AntivirusSetupModel, which becomes the details screen's model.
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

public class AntivirusInstalledHistoryItemViewModel : AppScreen, IProtectionHistoryItemViewModel
{
    private readonly IAppNavigator _appNavigator;

    public AntivirusInstalledHistoryItemViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppNavigator appNavigator,
        AntivirusOptions antivirusOptions,
        AntivirusInstalledHistoryItem item)
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        // Invariant-culture DateTime text puts the month first and uses a 24-hour clock, so a
        // local time of 15 June 2009 13:45:30 shows as "06/15/2009 13:45:30" in every interface
        // language.
        Description = item.Time.ToLocalTime().ToString(System.Globalization.CultureInfo.InvariantCulture);
        Title = GetTranslation("Antivirus_ProtectionHistory_AntivirusInstalled_Title");
        // When AreHistoryItemsClickable is false, ClickAction stays null.
        ClickAction = antivirusOptions.AreHistoryItemsClickable ? OpenDetails(item) : null;
    }

    public Func<Task>? ClickAction { get; }

    public ITranslation Title { get; }

    public string Description { get; }

    private Func<Task> OpenDetails(AntivirusInstalledHistoryItem item)
    {
        return async () =>
        {
            var model = new AntivirusSetupModel
            {
                Time = item.Time
            };
            await _appNavigator.OpenScreen<AntivirusInstalledHistoryItemDetailsViewModel>(RouterType.Modal, model);
        };
    }
}
