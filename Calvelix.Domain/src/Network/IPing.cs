using System.Net.NetworkInformation;

namespace Calvelix.Domain.Network
{
    /// <summary>
    /// The timeout is an int, so its unit is set by the implementation.
    /// </summary>
    public interface IPing
    {
        /// <summary>
        /// Ping <paramref name="address" /> with a <paramref name="timeout" />.
        /// </summary>
        Task<IPStatus> GetPingResultStatus(string address, int timeout);
    }
}
