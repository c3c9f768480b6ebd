/*
 * Backs the web protection settings screen. The constructor resolves the "how does it work" title,
 * the feature description and the header text once through GetTranslation, and exposes the
 * injected toggle view model for the view to bind. Each time the screen opens, it awaits the
 * toggle's own ScreenOpened, so the toggle's opening work runs with the screen's and finishes
 * before this screen's opening task completes.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Application.Languages;

namespace TelleRen.NetProtection.ViewModels;

public class NetProtectionSettingsViewModel : AppScreen, IWithHeader
{
    public NetProtectionSettingsViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        NetProtectionToggleViewModel netProtectionToggleViewModel)
        : base(eventAggregator, analyticsController)
    {
        FeatureInfoTitle = GetTranslation("Antivirus_Common_HowDoesItWork");
        FeatureDescription = GetTranslation("Antivirus_Settings_WebProtection_InfoDescription");
        NetProtectionToggleViewModel = netProtectionToggleViewModel;

        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("Antivirus_Settings_WebProtection_Title")
        };
    }
    
    public NetProtectionToggleViewModel NetProtectionToggleViewModel { get; }
    public ITranslation FeatureInfoTitle { get; }
    public ITranslation FeatureDescription { get; }
    
    public NavigationScreenHeaderModel HeaderModel { get; }
    
    /// <summary>
    /// Forwards the open to the toggle; any exception from the toggle propagates to the caller.
    /// </summary>
    internal override async Task ScreenOpened()
    {
        await NetProtectionToggleViewModel.ScreenOpened();
    }
}
