/*
 * Builds the modal details screen for an antivirus-installed history entry. The constructor takes
 * the navigator and an AntivirusSetupModel, turns the model's Time into a translated header, and
 * builds a footer with one primary button that returns to the previous router. Both models are
 * built once in the constructor and exposed as get-only properties, so nothing on the screen
 * changes after it is created.
 */
using Caliburn.Micro;
using Calvelix.Application;
using TelleRen.ProtectionHistory.Models;
using TelleRen.ProtectionHistory.Options;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Routing.Models;

namespace TelleRen.ProtectionHistory.ViewModels;

public class AntivirusInstalledHistoryItemDetailsViewModel : AppScreen, IWithHeader, IWithFooter
{
    /// <summary>
    /// Kept only so the footer button can reach GoToPreviousRouter; the constructor sets it before
    /// the footer is built.
    /// </summary>
    private readonly IAppNavigator _appNavigator;

    public AntivirusInstalledHistoryItemDetailsViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppNavigator appNavigator,
        AntivirusSetupModel model)
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
        // model.Time is converted to local time before formatting, like the list entry's Description.
        HeaderModel = CreateNavigationScreenHeaderModel(model.Time);
        FooterModel = CreateNavigationScreenFooterModel();
    }

    public NavigationScreenFooterModel FooterModel { get; }

    public NavigationScreenHeaderModel HeaderModel { get; }

    /// <summary>
    /// Header date uses "D" in the interface culture, e.g. "Monday, 15 June 2009".
    /// </summary>
    private NavigationScreenHeaderModel CreateNavigationScreenHeaderModel(DateTime restartTime)
    {
        return new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("Antivirus_ProtectionHistory_Installed_Details_Header", restartTime.ToLocalTime().ToString("D", System.Globalization.CultureInfo.CurrentUICulture))
        };
    }

    private NavigationScreenFooterModel CreateNavigationScreenFooterModel()
    {
        // The footer pairs the translated "GotIt" label with the GoToPreviousRouter method group.
        // Nothing runs until the button is pressed, and pressing it leaves this modal for the
        // router that was shown before.
        return new NavigationScreenFooterModel
        {
            PrimaryAction = (GetTranslation("GotIt"), _appNavigator.GoToPreviousRouter)
        };
    }
}
