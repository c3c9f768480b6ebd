using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;

namespace Calvelix.Settings.VpnSettings.AutoConnect.ViewModels;

/// <summary>
/// Trusted networks cannot be listed while the kill switch has cut the internet.
/// </summary>
public class KillSwitchOnErrorNotificationViewModel : AppScreen
{
    public KillSwitchOnErrorNotificationViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController)
        : base(eventAggregator, analyticsController)
    {
    }
}
