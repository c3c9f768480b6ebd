using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.NavigationScreens.Models;
using Calvelix.Common.NavigationScreens.ViewModels;
using Calvelix.Domain.Analytics;

namespace TelleRen.Settings.ViewModels;

/// <summary>
/// The antivirus settings screen opened from the protection status: the real-time protection
/// switch and the virus database update control.
/// </summary>
public class AntivirusSettingsViewModel : AppScreen, IWithHeader
{
    public AntivirusSettingsViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController,
        RealtimeProtectionToggleViewModel realtimeProtectionToggleViewModel,
        UpdateButtonViewModel updateButtonViewModel)
        : base(eventAggregator, analyticsController)
    {
        RealtimeProtectionToggleViewModel = realtimeProtectionToggleViewModel;
        UpdateButtonViewModel = updateButtonViewModel;
        HeaderModel = new NavigationScreenHeaderModel
        {
            HeaderText = GetTranslation("AntivirusSettings_HeaderText")
        };
    }

    public RealtimeProtectionToggleViewModel RealtimeProtectionToggleViewModel { get; }
    public UpdateButtonViewModel UpdateButtonViewModel { get; }
    public NavigationScreenHeaderModel HeaderModel { get; }

    internal override async Task ScreenOpened()
    {
        await RealtimeProtectionToggleViewModel.ScreenOpened();
    }
}
