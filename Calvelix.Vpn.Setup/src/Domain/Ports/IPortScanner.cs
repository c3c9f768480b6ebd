/*
 * Declares a default-port check and an event that reports PortStatus changes.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Domain.Ports
{
    public interface IPortScanner
    {
        event EventHandler<PortStatus> PortStatusChanged;

        Task CheckDefaultPorts();
    }
}
