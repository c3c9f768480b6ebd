/*
 * Converts port state between the domain PortStatus and the persisted PortData, copying only the
 * port and its open flag in each direction.
 */
using Calvelix.Domain.Ports;
using Calvelix.Persistence.Contracts.RestrictionsData;

namespace Calvelix.VPN.Ports.Mappers
{
    public static class PortsDataMapper
    {
        public static PortData ToPersistence(this PortStatus portStatus)
        {
            return new PortData
            {
                Port = portStatus.Port,
                IsOpen = portStatus.IsOpen
            };
        }

        public static PortStatus ToDomain(this PortData portData)
        {
            return new PortStatus(portData.Port, portData.IsOpen);
        }
    }
}
