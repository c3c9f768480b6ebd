/*
 * Lets the service react to suspend and resume by wiring a Topshelf power-event callback that
 * turns power codes into machine states. Call ConfigurePowerEvents during host setup.
 * EnablePowerEvents turns on power-event delivery, and WhenPowerEvent routes each event through
 * OnPowerEvent.
 */
using Topshelf;
using Topshelf.HostConfigurators;
using Topshelf.ServiceConfigurators;

namespace Calvelix.AntivirusService.HostingEnvironment.System;

public static class SystemEventNotifierConfigurator
{
    public static void ConfigurePowerEvents(this HostConfigurator hostConfigurator,
        ServiceConfigurator<IAntivirusService> serviceConfigurator)
    {
        hostConfigurator.EnablePowerEvents();
        serviceConfigurator.WhenPowerEvent(OnPowerEvent);
    }

    private static bool OnPowerEvent(IAntivirusService service, HostControl hostControl, PowerEventArguments eventArgs)
    {
        var machineState = MapToMachineState(eventArgs.EventCode);

        if (machineState != null)
        {
            service.HandleMachineStateChange(machineState.Value);
        }

        // Returns true for every code, including those that map to no state.
        return true;
    }

    /// <summary>
    /// Only Suspend and ResumeAutomatic map to a state. Any other code, such as BatteryLow, returns
    /// null, so the service is never told about it.
    /// </summary>
    private static MachineState? MapToMachineState(PowerEventCode powerEventCode)
    {
        switch (powerEventCode)
        {
            case PowerEventCode.Suspend:
                return MachineState.Inactive;
            case PowerEventCode.ResumeAutomatic:
                return MachineState.Active;
            default:
                return null;
        }
    }
}
