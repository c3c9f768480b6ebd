/*
 * Listener that receives changes to malicious network detection settings as a
 * MaliciousNetworkDetectionSettingsChanged argument.
 */
using Calvelix.Domain.Settings.Events;

namespace Calvelix.Domain.VPN
{
    public interface IListenMaliciousNetworkDetectionSettings
    {
        void OnMaliciousNetworkDetectionSettingsChange(MaliciousNetworkDetectionSettingsChanged args);
    }
}
