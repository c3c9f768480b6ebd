namespace Calvelix.Domain.Ethernet
{
    /// <summary>
    /// Manages Ethernet connection.
    /// </summary>
    public interface IEthernetManager
    {
        /// <summary>
        /// Gets the MAC address of the active Ethernet connection.
        /// </summary>
        /// <returns>MAC address of the active Ethernet connection.</returns>
        string GetActiveEthernetMACAddress();
    }
}
