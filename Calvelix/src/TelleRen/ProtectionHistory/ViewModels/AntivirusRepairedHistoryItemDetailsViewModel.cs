/*
 * Builds the modal details screen for an antivirus-repaired history entry. It takes the same
 * AntivirusSetupModel as the installed screen, but its header uses the "Updated" details key with
 * the entry's local date. A footer with one "GotIt" button returns to the previous router. Header
 * and footer are built once in the constructor and never refreshed.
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

public class AntivirusRepairedHistoryItemDetailsViewModel : AppScreen, IWithHeader, IWithFooter
{
    /// <summary>
    /// Read only when the footer's primary action is invoked, to leave the modal.
    /// </summary>
    private readonly IAppNavigator _appNavigator;

    public AntivirusRepairedHistoryItemDetailsViewModel(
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
    /// "D" in the interface culture gives a long date with no time, e.g. "Monday, 15 June 2009",
    /// inserted into the translated header.
    /// </summary>
    private NavigationScreenHeaderModel CreateNavigationScreenHeaderModel(DateTime restartTime)
    {
        return new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("Antivirus_ProtectionHistory_Updated_Details_Header", restartTime.ToLocalTime().ToString("D", System.Globalization.CultureInfo.CurrentUICulture))
        };
    }

    private NavigationScreenFooterModel CreateNavigationScreenFooterModel()
    {
        // The primary action is the GoToPreviousRouter method group, not a call to it, so building
        // the footer navigates nowhere; only pressing the button closes this screen.
        return new NavigationScreenFooterModel
        {
            PrimaryAction = (GetTranslation("GotIt"), _appNavigator.GoToPreviousRouter)
        };
    }
}
