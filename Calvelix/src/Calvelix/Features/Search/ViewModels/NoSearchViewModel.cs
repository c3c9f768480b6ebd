/*
 * Screen for the search feature that hosts an upgrade prompt created with the analytics label
 * "Search". Initialization fires a "CalvelixOneNotPurchased" screen-view event for "Search"
 * without awaiting it and completes immediately.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Domain.Analytics;
using Calvelix.Features.CalvelixOne.ViewModels;
using Calvelix.Utilities;

namespace Calvelix.Features.Search.ViewModels;

public class NoSearchViewModel : AppScreen
{
    public NoSearchViewModel(IEventAggregator eventAggregator,
                             IAnalyticsController analyticsController,
                             CalvelixOneUpgradeViewModel.Factory calvelixOneUpgradeViewModel) : base(eventAggregator, analyticsController)
    {
        // The label stays distinct per hosting screen so that upgrade clicks are attributed to
        // Search.
        CalvelixOneUpgrade = calvelixOneUpgradeViewModel.Invoke("Search");
    }

    public CalvelixOneUpgradeViewModel CalvelixOneUpgrade { get; }

    internal override Task InitializeAsync()
    {
        AnalyticsController.TriggerScreenViewEvent("CalvelixOneNotPurchased", "Search").Forget();
        return Task.CompletedTask;
    }
}
