/*
 * Tracks whether the machine is active using PowerStateChanged events from the event aggregator,
 * and starts out active. Only the two resume states count as active, so any other state, such as
 * Suspend, marks the machine inactive. The change log line is written only when the value actually
 * flips.
 */
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.Messaging;
using Calvelix.Service.Common.PowerProfile.Events;
using Calvelix.Service.HostingEnvironment.Observers;

namespace Calvelix.Service.Common.PowerProfile.Observers;

public class MachineStateObserver : IMachineStateObserver, IHandle<PowerStateChanged>
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public bool IsActive { get; private set; } = true;

    public MachineStateObserver(IEventAggregator eventAggregator)
    {
        eventAggregator.Subscribe(this);
    }

    public Task HandleAsync(PowerStateChanged @event, CancellationToken cancellationToken)
    {
        _logger.Info($"Power state received: {@event.State}");

        var wasActive = IsActive;
        IsActive = @event.State is Models.PowerState.ResumeAutomatic or Models.PowerState.ResumeSuspend;

        if (wasActive != IsActive)
        {
            _logger.Info($"Machine state changed to: {(IsActive ? "active" : "inactive")}");
        }

        return Task.CompletedTask;
    }
}
