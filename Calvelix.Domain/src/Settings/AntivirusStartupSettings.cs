/*
 * Pairs a flag saying whether antivirus preferences still need synchronizing with the protection
 * preferences to apply at startup.
 */
using Calvelix.Domain.Features.DynamicOnboarding.Antivirus;

namespace Calvelix.Domain.Settings
{
    public class AntivirusStartupSettings
    {
        public bool IsAntivirusPreferencesSynchronizationRequired { get; set; }
        
        public AntivirusProtectionStartupPreferences AntivirusProtectionStartupPreferences { get; set; }
    }
}
