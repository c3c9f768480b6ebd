/*
 * Screen whose single action asks the app navigator to open the external storage scan settings
 * screen; the event aggregator and analytics controller go to the AppScreen base.
 */
using Caliburn.Micro;
using TelleRen.ExternalDevices.Views;
using Calvelix.Application;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Analytics;

namespace TelleRen.ExternalDevices.ViewModels;

public class ExternalDeviceScanSettingsArrowViewModel : AppScreen
{
    private readonly IAppNavigator _appNavigator;

    public ExternalDeviceScanSettingsArrowViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController,
        IAppNavigator appNavigator
    )
        : base(eventAggregator, analyticsController)
    {
        _appNavigator = appNavigator;
    }

    /// <summary>
    /// Awaiting the navigation lets any exception from opening the screen reach the caller.
    /// </summary>
    public async Task ShowExternalDeviceScan()
    {
        await _appNavigator.OpenScreen<ExternalStorageScanSettingsViewModel>();
    }
}
