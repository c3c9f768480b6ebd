/*
 * Upgrade prompt view model that several feature screens create through Factory, each with its own
 * analytics label. ShowSubscriptionScreen first reads the subscription state to choose an order
 * link. It then publishes a browser message for that link, and only after publishing does it fire
 * a button-click analytics event tagged with the stored label.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Subscriptions;
using Calvelix.Domain.Subscriptions.Enums;
using Calvelix.Utilities;

namespace Calvelix.Features.CalvelixOne.ViewModels;

public class CalvelixOneUpgradeViewModel : AppScreen
{
    /// <summary>
    /// The label passed here is stored and sent with every button-click event, so clicks from
    /// different hosting screens can be told apart.
    /// </summary>
    public delegate CalvelixOneUpgradeViewModel Factory(string analyticsLabel);
    private readonly ISubscriptionManager _subscriptionManager;
    private readonly string _analyticsLabel;

    public CalvelixOneUpgradeViewModel(IEventAggregator eventAggregator,
                                        IAnalyticsController analyticsController,
                                        ISubscriptionManager subscriptionManager,
                                        string analyticsLabel) : base(eventAggregator, analyticsController)
    {
        _subscriptionManager = subscriptionManager;
        _analyticsLabel = analyticsLabel;
    }

    public async Task ShowSubscriptionScreen()
    {
        var message = new ShowBrowserMessage(await GetOrderLink(), false, true);
        await PublishMessageSilently(message);
        AnalyticsController.TriggerButtonClickEvent("CalvelixOneGet", _analyticsLabel).Forget();
    }

    private async Task<LinkType> GetOrderLink() =>
        await _subscriptionManager.GetSubscriptionState() == SubscriptionState.Expired
            ? LinkType.OrderSubscription
            : LinkType.OrderSubscription;
}
