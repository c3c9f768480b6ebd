/*
 * Tracks whether the web content blocker feature flag is on by sending an IsFeatureEnabledQuery
 * through MediatR. It publishes WebContentBlockerFeatureAvailabilityChanged when an
 * ExperimentsChanged message flips that value. IsWebContentBlockerFeatureEnabled queries once and
 * then serves the cached value. The ExperimentsChanged handler queries again on every message and
 * updates the same cached field.
 */
using MediatR;
using Calvelix.Messaging;
using Calvelix.Service.Features.FeaturesAvailability.Events;
using Calvelix.Service.Features.FeaturesAvailability.Queries;
using Calvelix.Service.Features.WebContentBlocker.Events;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Service.Features.WebContentBlocker.Observers
{
    public class WebContentBlockerFeatureObserver : IWebContentBlockerFeatureObserver,
        IHandle<ExperimentsChanged>
    {
        private readonly IMediator _mediator;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Only IsWebContentBlockerFeatureEnabled sets this flag; ExperimentsChanged updates the
        /// cached value but not the flag, so the first call to that method still queries once more.
        /// </summary>
        private bool _isFeatureStateInitialized = false;
        private bool _isWebContentBlockerFeatureEnabled = false;

        public WebContentBlockerFeatureObserver(IEventAggregator eventAggregator, IMediator mediator)
        {
            _eventAggregator = eventAggregator;
            _mediator = mediator;

            eventAggregator.Subscribe(this, true);
        }

        public async Task HandleAsync(ExperimentsChanged message, CancellationToken cancellationToken)
        {
            var previousFeatureState = _isWebContentBlockerFeatureEnabled;
            _isWebContentBlockerFeatureEnabled = await QueryIsWebContentBlockerFeatureEnabled();

            // The prior value starts as false, so a first ExperimentsChanged that finds the
            // feature on publishes a change, while one that finds it off publishes nothing.
            if (previousFeatureState != _isWebContentBlockerFeatureEnabled)
            {
                await _eventAggregator.PublishAsync(new WebContentBlockerFeatureAvailabilityChanged { IsEnabled = _isWebContentBlockerFeatureEnabled }, cancellationToken);
            }
        }

        public async Task<bool> IsWebContentBlockerFeatureEnabled()
        {
            if (_isFeatureStateInitialized)
            {
                return _isWebContentBlockerFeatureEnabled;
            }

            _isWebContentBlockerFeatureEnabled = await QueryIsWebContentBlockerFeatureEnabled();
            _isFeatureStateInitialized = true;
            return _isWebContentBlockerFeatureEnabled;
        }

        public async Task<bool> QueryIsWebContentBlockerFeatureEnabled()
        {
            return await _mediator.Send(new IsFeatureEnabledQuery
            {
                FeatureName = "feature_web_content_blocker_windows",
            });
        }
    }
}
