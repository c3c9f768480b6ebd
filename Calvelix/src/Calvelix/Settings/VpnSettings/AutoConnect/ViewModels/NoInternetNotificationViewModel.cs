using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;

namespace Calvelix.Settings.VpnSettings.AutoConnect.ViewModels;

/// <summary>
/// Trusted networks cannot be listed without a network connection.
/// </summary>
public class NoInternetNotificationViewModel : AppScreen
{
    public NoInternetNotificationViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController)
        : base(eventAggregator, analyticsController)
    {
    }
}
