/*
 * Wires Topshelf power events into the service. ConfigurePowerEvents enables them on the host and
 * registers a handler that maps Suspend to Inactive and ResumeAutomatic to Active, passing only
 * those two states to CalvelixService.HandleMachineStateChange.
 */
using Calvelix.Service.HostingEnvironment.Observers;
using Calvelix.Service.Startup;
using Topshelf;
using Topshelf.HostConfigurators;
using Topshelf.ServiceConfigurators;

namespace Calvelix.Service.HostingEnvironment.System;

public static class SystemEventNotifierConfigurator
{
  public static void ConfigurePowerEvents(this HostConfigurator hostConfigurator, ServiceConfigurator<CalvelixService> serviceConfigurator)
  {
    hostConfigurator.EnablePowerEvents();
    serviceConfigurator.WhenPowerEvent(OnPowerEvent);
  }

  private static bool OnPowerEvent(CalvelixService calvelixService, HostControl hostControl, PowerEventArguments powerEventArguments)
  {
    MachineState? machineState = MapToMachineState(powerEventArguments.EventCode);

    if (machineState != null)
    {
      calvelixService.HandleMachineStateChange((MachineState)machineState);
    }

    // Other power codes are ignored, and the handler returns true for every event, including
    // ignored ones.
    return true;
  }

  private static MachineState? MapToMachineState(PowerEventCode powerEventCode) =>
    powerEventCode switch
    {
      PowerEventCode.Suspend => MachineState.Inactive,
      PowerEventCode.ResumeAutomatic => MachineState.Active,
      _ => null
    };
}
