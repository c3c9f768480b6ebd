/*
 * One-shot subscriber: the constructor subscribes it to the aggregator, and HandleAsync runs the
 * supplied action only when Unsubscribe returns true, so it removes itself before acting on the
 * message.
 */
using Calvelix.Messaging;

using System;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Messaging
{
    public class MessageAwaiter<T> : IHandle<T> where T : class, IEvent
    {
        private readonly IEventAggregator _aggregator;

        private readonly Func<T, Task> _action;

        public MessageAwaiter(IEventAggregator aggregator, Func<T, Task> action)
        {
            _aggregator = aggregator;
            _action = action;

            aggregator.Subscribe(this);
        }

        public async Task HandleAsync(T message, CancellationToken cancellationToken)
        {
            if (_aggregator.Unsubscribe(this))
            {
                await _action(message);
            }
        }
    }
}
