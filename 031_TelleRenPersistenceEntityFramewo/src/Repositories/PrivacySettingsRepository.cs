using TelleRen.Persistence.Contracts.Options;
using TelleRen.Persistence.Contracts.WebcamProtection;

namespace TelleRen.Persistence.EntityFramework.Repositories;

/// <summary>
/// Read-only view of the stored webcam privacy settings; nothing here writes them.
/// </summary>
public class PrivacySettingsRepository : SettingsRepositoryBase<PrivacySettings>, IPrivacySettingsRepository
{
    public PrivacySettingsRepository(PersistenceOptions persistenceOptions) : base(persistenceOptions)
    {
    }

    public async Task<bool> ShouldEnableWebcamProtectionOnStartup()
    {
        var settings = await GetSettings().ConfigureAwait(continueOnCapturedContext: false);
         return settings!.ShouldStartWebcamProtectionOnStartup;
    }

    /// <summary>
    /// Null when no install time has been stored.
    /// </summary>
    public async Task<DateTime?> GetLastWebcamProtectionInstallTime()
    {
        var settings = await GetSettings().ConfigureAwait(continueOnCapturedContext: false);
        return settings!.LastWebcamProtectionInstallTime;
    }

    /// <summary>
    /// The stored flag records the disabled state, so it is inverted here: a stored false reports
    /// the feature as enabled.
    /// </summary>
    public async Task<bool> IsWebcamProtectionFeatureEnabled()
    {
        var settings = await GetSettings().ConfigureAwait(continueOnCapturedContext: false);
        return !settings!.IsWebcamProtectionFeatureDisabled;
    }
}
