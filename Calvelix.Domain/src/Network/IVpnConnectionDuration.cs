namespace Calvelix.Domain.Network
{
    /// <summary>
    /// Reports the durations of the current connection and of the previous one.
    /// </summary>
    public interface IVpnConnectionDuration
    {
        /// <summary>
        /// Gets the current duration of connection.
        /// </summary>
        /// <returns>Duration of connection.</returns>
        TimeSpan GetCurrentConnectionDuration();

        /// <summary>
        /// Gets the duration of last connection to VPN.
        /// </summary>
        /// <returns>Duration of previous to VPN connection.</returns>
        TimeSpan GetLastConnectionDuration();
    }
}
