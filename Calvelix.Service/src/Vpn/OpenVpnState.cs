namespace Calvelix.Vpn
{
    /// <summary>
    /// Stage of an OpenVPN session, as read from the management interface's STATE lines and from
    /// the process itself.
    /// </summary>
    public enum OpenVpnState
    {
        Disconnected,
        StartingConnection,
        Authenticating,
        CreatingTunnel,
        ConfiguringTunnel,
        TestingConnection,
        Connected,
        Disconnecting
    }
}
