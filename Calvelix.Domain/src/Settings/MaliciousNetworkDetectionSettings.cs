/*
 * Flags for local-network threat detection and the invisible-to-LAN toggle, whose visibility
 * defaults to true.
 */
namespace Calvelix.Domain.Settings
{
    public class MaliciousNetworkDetectionSettings
    {
        public bool IsMaliciousLocalNetworkDetectionEnabled { get; set; }
        
        public bool IsUserChangedInvisibleToLan { get; set; }
        
        public bool IsInvisibleToLanToggleVisible { get; set; } = true;
    }
}
