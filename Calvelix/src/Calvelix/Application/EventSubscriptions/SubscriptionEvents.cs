/*
 * Turns each subscription retrieval from SubscriptionManager into a SubscriptionChecked message,
 * plus an analytics event when the subscription has expired.
 */
using Autofac;

using Caliburn.Micro;

using Calvelix.Domain.Analytics;
using Calvelix.Domain.Subscriptions;
using Calvelix.Domain.Subscriptions.Events;
using Calvelix.Utilities;

namespace Calvelix.Application.EventSubscriptions
{
	public class SubscriptionEvents : EventBase
	{
		private readonly IEventAggregator _eventAggregator;
		private readonly IAnalyticsController _analyticsController;
		private readonly SubscriptionManager _subscriptionManager;

		public SubscriptionEvents(IComponentContext context,
			IEventAggregator eventAggregator,
			IAnalyticsController analyticsController,
			SubscriptionManager subscriptionManager) : base(context)
		{
			_eventAggregator = eventAggregator;
			_analyticsController = analyticsController;
			_subscriptionManager = subscriptionManager;
		}

		public override void SubscribeToEvents()
		{
			_subscriptionManager.OnSubscriptionRetrieved += (sender, subscriptionEventArg) =>
			{
				// This message is published for every retrieval, including one with no
				// subscription value, without waiting for subscribers.
				_ = _eventAggregator.PublishOnUIThreadAsync(new SubscriptionChecked(subscriptionEventArg.Subscription));

				// The analytics event fires on each retrieval of an expired subscription, not only
				// the first, and is started without being awaited.
				if (subscriptionEventArg.Subscription.HasValue && subscriptionEventArg.Subscription.Value.IsExpired)
				{
					_analyticsController!.TriggerNonInteractiveEvent("SubscriptionExpired").Forget();
				}
			};
		}
	}
}
