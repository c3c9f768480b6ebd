/*
 * Forwards change notifications from the alternative ID repository to the Caliburn.Micro event
 * aggregator, wrapping each payload in its matching message type. The constructor only stores
 * dependencies, so nothing is forwarded until SubscribeToEvents runs.
 */
using Caliburn.Micro;
using Calvelix.AlternativeID.Events;
using Calvelix.Infrastructure.AlternativeId.Storage;

namespace Calvelix.Application.EventSubscriptions
{
    public class AlternativeIdEvents
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IAlternativeIdRepository _repository;

        public AlternativeIdEvents(
            IEventAggregator eventAggregator,
            IAlternativeIdRepository repository)
        {
            _eventAggregator = eventAggregator;
            _repository = repository;
        }

        public void SubscribeToEvents()
        {
            // Each handler first moves to the UI thread and then publishes. Calling
            // SubscribeToEvents again attaches a second handler, so every change would be
            // published twice.
            _repository.AlternativeIdProfileChanged += (_, profile) => Execute.OnUIThread(async () => await _eventAggregator.PublishOnUIThreadAsync(new AlternativeIdProfileChanged(profile)));
            _repository.AlternativeIdPhoneNumberChanged += (_, number) => Execute.OnUIThread(async () => await _eventAggregator.PublishOnUIThreadAsync(new AlternativeIdPhoneNumberChanged(number)));
        }
    }
}
