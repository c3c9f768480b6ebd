using System.Threading.Tasks;

namespace Calvelix.Domain.Settings.Interfaces
{
    public interface IMaliciousNetworkDetectionSettingStorage
    {
        Task<bool> GetIsLocalNetworkEnabled();

        Task SaveIsLocalNetworkAvailable(bool isAvailable);

        Task<MaliciousNetworkDetectionSettings> GetMaliciousNetworkDetectionSettings();

        /// <summary>
        /// Writes all three flags together; pass the current values for ones that are not changing.
        /// </summary>
        Task UpdateMaliciousNetworkDetectionSettings(
            bool isLocalNetworkEnabled,
            bool isInvisibleToLanToggleVisible,
            bool isMaliciousLocalNetworkDetectionEnabled);
    }
}
