namespace Calvelix.Vpn
{
    /// <summary>
    /// Kind of failure that OpenVPN reports through its management interface.
    /// </summary>
    public enum OpenVpnErrorType
    {
        Unknown,
        Abort,
        NoResponseFromServer,
        AuthFailed,
        TlsHandshakeFailed,
        TlsHandshakeTimeout,
        SessionKeysMatchingFailed,
        TunnelConfigurationFailed
    }
}
