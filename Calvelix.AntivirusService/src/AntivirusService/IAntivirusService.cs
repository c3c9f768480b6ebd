/*
 * Top-level service lifecycle: an asynchronous Start, a synchronous Stop, and a handler for the
 * machine becoming active or inactive.
 */
using System.Threading.Tasks;
using Calvelix.AntivirusService.HostingEnvironment.System;

namespace Calvelix.AntivirusService
{
    public interface IAntivirusService
    {
        Task Start();

        void Stop();

        void HandleMachineStateChange(MachineState machineState);
    }
}
