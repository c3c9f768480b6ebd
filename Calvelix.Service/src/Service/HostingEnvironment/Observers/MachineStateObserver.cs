/*
 * Tracks whether the machine is active. It subscribes to PowerEvent messages on the event
 * aggregator in its constructor and sets IsActive from each event, starting as active until an
 * event says otherwise.
 */
using Calvelix.Messaging;
using Calvelix.Service.HostingEnvironment.Events;
using Calvelix.Service.HostingEnvironment.System;

namespace Calvelix.Service.HostingEnvironment.Observers;

using NLog;

public class MachineStateObserver : IMachineStateObserver, IHandle<PowerEvent>
{
  private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

  public bool IsActive { get; private set; } = true;

  public MachineStateObserver(IEventAggregator eventAggregator)
  {
    eventAggregator.Subscribe(this);
  }

  public Task HandleAsync(PowerEvent @event, CancellationToken cancellationToken)
  {
    IsActive = @event.MachineState == MachineState.Active;
    _logger.Info($"Power change event occured: {@event.MachineState}");

    return Task.CompletedTask;
  }
}
