using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;

namespace TelleRen.Paywall.ViewModels;

/// <summary>
/// The antivirus screen shown to a user whose subscription does not include the antivirus.
/// </summary>
public class AntivirusPaywallViewModel : AppScreen
{
    public AntivirusPaywallViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController)
        : base(eventAggregator, analyticsController)
    {
    }
}
