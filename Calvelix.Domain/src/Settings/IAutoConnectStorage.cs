/*
 * Declares auto-connect persistence; SaveAutoConnectLocation and GetAutoConnectEnabled match
 * signatures in ISettingsStorage.
 */
using System.Threading.Tasks;
using Calvelix.Domain.Locations;

namespace Calvelix.Domain.Settings
{
    public interface IAutoConnectStorage
    {
        Task SaveAutoConnectLocation(Location autoConnectLocation);
        /// <summary>
        /// shouldConnectImmediately defaults to true when omitted.
        /// </summary>
        Task SaveAutoConnectEnabled(bool autoConnectEnabled, bool shouldConnectImmediately = true);
        Task<bool> GetAutoConnectEnabled();
    }
}
