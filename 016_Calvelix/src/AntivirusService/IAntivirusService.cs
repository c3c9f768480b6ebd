using Calvelix.AntivirusService.System;

namespace Calvelix.AntivirusService
{
    public interface IAntivirusService
    {
        void Start();

        void Stop();

        /// <summary>
        /// Lets the service react when the machine becomes active or inactive.
        /// </summary>
        void HandleMachineStateChange(MachineState machineState);
    }
}
