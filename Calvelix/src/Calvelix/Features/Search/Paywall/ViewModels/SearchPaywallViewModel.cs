/*
 * Paywall screen that the Search section shows when search is not available. On activation it
 * reports a screen view. Before the inherited order-link command runs, it reports a button click.
 * Both analytics calls are fire-and-forget, so neither step waits on them.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Domain.Analytics;
using Calvelix.Features.CalvelixOne;
using Calvelix.Utilities;

namespace Calvelix.Features.Search.Paywall.ViewModels;

public class SearchPaywallViewModel : ProductPaywallViewModelBase
{
    public SearchPaywallViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController)
        : base(eventAggregator, analyticsController)
    {
        // Registered as a pre-execute action, so the click is reported each time the base class's
        // order-link command executes.
        OpenOrderLinkCommand.AddPreExecuteAction(SendOpenOrderLinkButtonClickAnalytics);
    }

    /// <summary>
    /// Tags browser messages from this paywall as coming from Search.
    /// </summary>
    protected override BrowserMessageSource GetBrowserMessageSource() => BrowserMessageSource.Search;

    /// <inheritdoc />
    internal override Task ActivateAsync()
    {
        AnalyticsController.TriggerScreenViewEvent("CalvelixOneNotPurchased", "Search").Forget();
        return Task.CompletedTask;
    }

    private Task SendOpenOrderLinkButtonClickAnalytics()
    {
        AnalyticsController.TriggerButtonClickEvent("CalvelixOneGet", "Search").Forget();
        return Task.CompletedTask;
    }
}
