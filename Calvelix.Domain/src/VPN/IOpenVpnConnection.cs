namespace Calvelix.Domain.VPN
{
    /// <summary>
    /// The OpenVPN connection (UDP or TCP) that the composite connection switches to for OpenVPN protocols.
    /// </summary>
    public interface IOpenVpnConnection : IVpnConnection
    {
    }
}
