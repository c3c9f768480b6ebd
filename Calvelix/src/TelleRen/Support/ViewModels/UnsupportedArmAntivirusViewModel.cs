/*
 * Screen with no behaviour of its own; it only passes the event aggregator and analytics
 * controller to AppScreen.
 */
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;

namespace TelleRen.Support.ViewModels;

public class UnsupportedArmAntivirusViewModel : AppScreen
{
    public UnsupportedArmAntivirusViewModel(
        IEventAggregator eventAggregator,
        IAnalyticsController analyticsController) :
        base(eventAggregator, analyticsController)
    {
    }
}
