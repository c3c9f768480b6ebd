/*
 * Decides from a NetworkAvailability value whether the connection counts as down.
 */
using Calvelix.Service.Features.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Wireguard.Detectors
{
    public interface IUnexpectedDisconnectDetector
    {
        bool IsConnectionDown(NetworkAvailability networkAvailability);
    }
}
