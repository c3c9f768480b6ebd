using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;
using Calvelix.Settings.ViewModels.Vpn;
using Calvelix.Utilities;

namespace Calvelix.Settings.ViewModels;

/// <summary>
/// The settings menu, the first screen of the settings router: each entry opens its settings
/// screen on top of it.
/// </summary>
public class SettingsViewModel : AppScreen
{
    private readonly IAppNavigator _appNavigator;

    public SettingsViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, IAppNavigator appNavigator)
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
    }

    /// <summary>
    /// Each method returns the navigator's task, so the caller can await the screen opening.
    /// </summary>
    public Task OpenMyAccount() => _appNavigator.OpenScreen<MyAccountViewModel>();

    public Task OpenVpnSettings() => _appNavigator.OpenScreen<VpnSettingsViewModel>();

    public Task OpenAppSettings() => _appNavigator.OpenScreen<AppSettingsViewModel>();

    public Task OpenNotificationSettings() => _appNavigator.OpenScreen<NotificationSettingsViewModel>();

    public Task OpenHelp() => _appNavigator.OpenScreen<HelpSettingsViewModel>();

    internal override Task ActivateAsync()
    {
        // Reported on every activation, and not awaited, so activation does not wait for
        // analytics.
        AnalyticsController.TriggerScreenViewEvent("Settings").Forget();
        return base.ActivateAsync();
    }
}
