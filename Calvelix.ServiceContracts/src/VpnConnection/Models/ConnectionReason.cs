/*
 * Reasons for a connection, each pinned to a fixed explicit number.
 */
namespace Calvelix.ServiceContracts.VpnConnection.Models;

public enum ConnectionReason
{
    Regular = 0,
    ReconnectAfterDrop = 1,
    AutoConnect = 2,
    UnsecureNetwork = 3,
    ProtocolChange = 4,
}
