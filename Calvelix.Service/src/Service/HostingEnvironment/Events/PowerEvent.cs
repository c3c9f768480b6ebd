/*
 * An event message that carries the machine state produced by a power change.
 */
using Calvelix.Messaging;
using Calvelix.Service.HostingEnvironment.System;

namespace Calvelix.Service.HostingEnvironment.Events;

public record PowerEvent : IEvent
{
  public required MachineState MachineState { get; init; }
}
