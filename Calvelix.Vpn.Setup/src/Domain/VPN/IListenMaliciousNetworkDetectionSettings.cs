/*
 * Callback contract that receives a MaliciousNetworkDetectionSettingsChanged message and returns
 * nothing.
 */
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Domain.VPN
{
    public interface IListenMaliciousNetworkDetectionSettings
    {
        void OnMaliciousNetworkDetectionSettingsChange(MaliciousNetworkDetectionSettingsChanged args);
    }
}
