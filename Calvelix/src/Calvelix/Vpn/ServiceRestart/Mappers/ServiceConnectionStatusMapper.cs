/*
 * Converts connection statuses from the service-communication layer into the domain's
 * ServiceConnectionStatus through a switch-based extension method, pairing each of the three known
 * values with its domain counterpart.
 */
using System.ComponentModel;
using Calvelix.Domain.Application.Models;
using SCCM = Calvelix.Infrastructure.Common.ServiceCommunication.Models;

namespace Calvelix.Vpn.ServiceRestart.Mappers
{
    public static class ServiceConnectionStatusMapper
    {
        /// <summary>
        /// Any other value, such as an integer cast to the enum, throws
        /// InvalidEnumArgumentException carrying that raw integer and the enum type.
        /// </summary>
        public static ServiceConnectionStatus ToDomain(this SCCM.ServiceConnectionStatus status) =>
            status switch
            {
                SCCM.ServiceConnectionStatus.Disconnected => ServiceConnectionStatus.Diconnected,
                SCCM.ServiceConnectionStatus.Connected => ServiceConnectionStatus.Connected,
                SCCM.ServiceConnectionStatus.Reconnecting => ServiceConnectionStatus.Reconnecting,
                _ => throw new InvalidEnumArgumentException(nameof(status), (int)status, status.GetType())
            };
    }
}
