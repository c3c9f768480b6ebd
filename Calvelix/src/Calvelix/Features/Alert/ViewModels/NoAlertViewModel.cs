/*
 * Screen for the alert feature that hosts an upgrade prompt created with the analytics label
 * "Alert". Initialization fires a "CalvelixOneNotPurchased" screen-view event without awaiting it
 * and completes immediately.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Features.CalvelixOne.ViewModels;
using Calvelix.Utilities;

namespace Calvelix.Features.Alert.ViewModels;

public class NoAlertViewModel : AppScreen
{
    public NoAlertViewModel(IEventAggregator eventAggregator,
                            IAnalyticsController analyticsController,
                            CalvelixOneUpgradeViewModel.Factory calvelixOneUpgradeViewModel) : base(eventAggregator, analyticsController)
    {
        // The label travels with the prompt's button-click events, so it must stay distinct per
        // hosting screen.
        CalvelixOneUpgrade = calvelixOneUpgradeViewModel.Invoke("Alert");
    }

    public CalvelixOneUpgradeViewModel CalvelixOneUpgrade { get; }

    internal override Task InitializeAsync()
    {
        AnalyticsController.TriggerScreenViewEvent("CalvelixOneNotPurchased", "Alert").Forget();
        return Task.CompletedTask;
    }
}
