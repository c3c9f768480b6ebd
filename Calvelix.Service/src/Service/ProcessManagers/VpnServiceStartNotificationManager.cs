/*
 * Subscribes itself to the event aggregator on construction and, when VpnServiceStarted arrives,
 * records a service-started entry through the event log notifier.
 */
using System.Threading;
using System.Threading.Tasks;
using Calvelix.ServiceContracts;
using Calvelix.Service.HostingEnvironment.Schedulers;
using Calvelix.Messaging;

namespace Calvelix.Service.ProcessManagers;

public class VpnServiceStartNotificationManager : IHandle<VpnServiceStarted>
{
    private readonly IVpnEventLogNotifier _eventLogNotifier;

    public VpnServiceStartNotificationManager(IEventAggregator eventAggregator,
        IVpnEventLogNotifier eventLogNotifier)
    {
        _eventLogNotifier = eventLogNotifier;
        // Subscription only happens if this class is resolved before the event is published.
        eventAggregator.Subscribe(this);
    }

    public Task HandleAsync(VpnServiceStarted message, CancellationToken cancellationToken)
    {
        _eventLogNotifier.NotifyServiceStarted();
        return Task.CompletedTask;
    }
}
