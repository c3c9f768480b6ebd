/*
 * Supplies a set of ports as a Port array.
 */
using Calvelix.Infrastructure.Networking.Ports;

namespace Calvelix.Infrastructure.Ports
{
    public interface IPortProvider
    {
        Port[] GetPorts();
    }
}
