/*
 * Contract for reading and writing the local network and malicious network detection settings, all
 * through Tasks.
 */
namespace Calvelix.Domain.Settings.Interfaces;

public interface IMaliciousNetworkDetectionSettingStorage
{
    Task<bool> GetIsLocalNetworkEnabled();
    Task SaveIsLocalNetworkAvailable(bool isAvailable);
    Task<MaliciousNetworkDetectionSettings> GetMaliciousNetworkDetectionSettings();
    /// <summary>
    /// All three flags are written in one call, so callers must supply values for all of them even
    /// when changing one.
    /// </summary>
    Task UpdateMaliciousNetworkDetectionSettings(bool isLocalNetworkEnabled, bool isInvisibleToLanToggleVisible,
        bool isMaliciousLocalNetworkDetectionEnabled);
}
