/*
 * Whether the machine is active or inactive, as passed to the service's state handler.
 */
namespace Calvelix.AntivirusService.HostingEnvironment.System
{
    public enum MachineState
    {
        Active,
        Inactive
    }
}
