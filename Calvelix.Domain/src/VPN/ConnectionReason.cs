/*
 * Reasons a connection is started; Regular is 0, the enum default, and the default argument in
 * IVpnConnectionManager.
 */
namespace Calvelix.Domain.VPN;

public enum ConnectionReason
{
    Regular,
    ReconnectAfterDrop,
    AutoConnect,
    UnsecureNetwork,
    ProtocolChange,
    Updating,
    ConnectWizard,
    AntivirusOnConnect
}
