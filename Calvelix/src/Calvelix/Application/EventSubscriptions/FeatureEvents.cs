/*
 * Once subscribed, relays each feature-availability change to the registered listeners and then
 * publishes it as an AvailableFeaturesChanged message, all on the UI thread.
 */
using System.Collections.Generic;
using Autofac;
using Calvelix.Domain.Features;
using Caliburn.Micro;
using Calvelix.Domain.Features.Events;

namespace Calvelix.Application.EventSubscriptions
{
    public class FeatureEvents : EventBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IFeatureAvailabilityNotifier _featureNotifier;
        private readonly IEnumerable<IListenFeatureAvailabilityChanged> _externalUserDataChangeListeners;

        public FeatureEvents(IComponentContext context, IEventAggregator eventAggregator, IFeatureAvailabilityNotifier featureNotifier) : base(context)
        {
            _eventAggregator = eventAggregator;
            _featureNotifier = featureNotifier;
            // Listeners are resolved once, at construction.
            _externalUserDataChangeListeners = ResolveListeners<IListenFeatureAvailabilityChanged>();
        }

        public override void SubscribeToEvents()
        {
            // Each call adds one more handler, so calling it twice delivers every change twice.
            _featureNotifier.FeatureAvailabilityChanged += (sender, features) =>
            {
                Execute.OnUIThread(() =>
                {
                    foreach (var listener in _externalUserDataChangeListeners)
                    {
                        listener.OnFeatureAvailabilityChanged(features);
                    }

                    _eventAggregator.PublishOnUIThreadAsync(new AvailableFeaturesChanged(features));
                });
            };
        }
    }
}
