/*
 * Persists antivirus protection startup preferences for onboarding, with set, read (possibly null)
 * and delete operations, plus a flag for whether synchronization is still required.
 */
using Calvelix.Domain.Features.DynamicOnboarding.Antivirus;

namespace Calvelix.Infrastructure.Onboarding.Antivirus;

public interface IAntivirusStartupSettingsRepository
{
    Task SetAntivirusProtectionStartupPreferences(AntivirusProtectionStartupPreferences preferences);
    Task<bool> GetIsAntivirusPreferencesSynchronizationRequired();
    Task<AntivirusProtectionStartupPreferences?> GetAntivirusProtectionStartupPreferences();
    Task DeleteAntivirusProtectionStartupPreferences();
}
