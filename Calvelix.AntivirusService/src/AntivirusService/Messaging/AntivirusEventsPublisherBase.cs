/*
 * Base for publishers that send antivirus events through the shared aggregator without awaiting,
 * so callers continue while handlers run.
 */
using Calvelix.Messaging;
using Calvelix.Utilities;
using System.Runtime.CompilerServices;

namespace Calvelix.AntivirusService.Messaging;

public abstract class AntivirusEventsPublisherBase
{
    private readonly IEventAggregator _eventAggregator;
    
    protected AntivirusEventsPublisherBase(IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }
    protected void PublishAndForget<T>(T message) where T : class, IEvent
    {
        _eventAggregator.PublishAsync(message).Forget();
    }
}
