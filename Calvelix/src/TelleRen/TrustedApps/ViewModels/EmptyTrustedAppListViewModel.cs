using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;

namespace TelleRen.TrustedApps.ViewModels;

/// <summary>
/// Shown by the trusted apps screen in place of the list while no app is trusted.
/// </summary>
public class EmptyTrustedAppListViewModel : AppScreen
{
    public EmptyTrustedAppListViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController)
        : base(eventAggregator, analyticsController)
    {
    }
}
