/*
 * The implicit values start at zero with StartingConnection, which is therefore the default.
 */
namespace Calvelix.Service.Features.VpnConnection.Models
{
    public enum ProtocolVpnState
    {
        StartingConnection,

        Connecting,

        TestingConnection,

        Connected,

        Disconnecting,

        Disconnected
    }
}
