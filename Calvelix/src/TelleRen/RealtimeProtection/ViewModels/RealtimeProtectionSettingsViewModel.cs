/*
 * Backs the realtime protection settings screen in the same shape as the web protection one. The
 * constructor keeps the injected toggle view model and resolves the "how does it work" title, the
 * realtime feature description and the header text once through GetTranslation. When the screen
 * opens, it awaits the toggle's ScreenOpened, so the toggle's opening work completes before this
 * screen's opening task does.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;
using Calvelix.Application.Languages;
using TelleRen.Settings.ViewModels;

namespace TelleRen.RealtimeProtection.ViewModels;

public class RealtimeProtectionSettingsViewModel : AppScreen, IWithHeader
{
    public RealtimeProtectionSettingsViewModel(IEventAggregator eventAggregator,
        IAnalyticsController analyticsController, RealtimeProtectionToggleViewModel realtimeProtectionToggleViewModel)
        : base(eventAggregator, analyticsController)
    {
        RealtimeProtectionToggleViewModel = realtimeProtectionToggleViewModel;

        FeatureInfoTitle = GetTranslation("Antivirus_Common_HowDoesItWork");
        FeatureDescription = GetTranslation("Antivirus_Settings_RealtimeProtection_InfoDescription");

        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("Antivirus_Settings_RealtimeProtection_Title")
        };
    }
    
    public RealtimeProtectionToggleViewModel RealtimeProtectionToggleViewModel { get; }
    public ITranslation FeatureInfoTitle { get; }
    public ITranslation FeatureDescription { get; }
    
    public NavigationScreenHeaderModel HeaderModel { get; }
    
    /// <summary>
    /// Forwards the open to the toggle; any exception from the toggle propagates to the caller.
    /// </summary>
    internal override async Task ScreenOpened()
    {
        await RealtimeProtectionToggleViewModel.ScreenOpened();
    }
}
