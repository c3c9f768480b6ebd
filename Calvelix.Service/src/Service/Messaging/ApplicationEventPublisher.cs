/*
 * Forwards any class-type event that implements IEvent to an injected event aggregator and awaits
 * its asynchronous publish.
 */
using Calvelix.Messaging;
using System.Threading.Tasks;

namespace Calvelix.Service.Messaging
{
  public class ApplicationEventPublisher
  {
    private readonly IEventAggregator _eventAggregator;

    public ApplicationEventPublisher(IEventAggregator eventAggregator)
    {
      _eventAggregator = eventAggregator;
    }

    /// <summary>
    /// Any exception from the aggregator's publish surfaces through the returned task.
    /// </summary>
    public async Task PublishEvent<T>(T message) where T : class, IEvent
    {
      await _eventAggregator.PublishAsync(message);
    }
  }
}
