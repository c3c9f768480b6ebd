namespace Calvelix.Service.Features.VpnConnection.Models
{
    /// <summary>
    /// The stage of the connection after which the network availability check should happen.
    /// </summary>
    public enum NetworkCheckStage
    {
        /// <summary>
        /// The stage of the connection when the task to check the network should be started but is not awaited.
        /// </summary>
        ConnectionIntended,

        /// <summary>
        /// The stage of the connection where the Wireguard service is already active.
        /// </summary>
        WireguardServiceStarted,

        /// <summary>
        /// The stage of the connection where the Wireguard adapter should be created.
        /// </summary>
        WireguardAdapterCreated,

        /// <summary>
        /// The stage of the connection where the DHCP leak protection has been enabled.
        /// </summary>
        DhcpLeakProtectionEnabled,

        /// <summary>
        /// The stage of the connection where the WFP leak protection has been enabled.
        /// </summary>
        WfpLeakProtectionEnabled,

        /// <summary>
        /// The stage of the connection where the Kill Switch has been enabled.
        /// </summary>
        KillSwitchEnabled,

        /// <summary>
        /// The stage of the connection where the IPv6 has been disabled.
        /// </summary>
        Ipv6Disabled
    }
}
