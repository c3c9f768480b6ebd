/*
 * Exposes three webcam protection values, each with a getter and a setter. Each getter loads the
 * settings record and reads one property. Each setter passes one SetProperty call to
 * UpdateSettings for that property instead of loading and saving the record.
 */
using TelleRen.Persistence.Contracts.Options;
using TelleRen.Persistence.Contracts.WebcamProtection;

namespace TelleRen.Persistence.EntityFramework.Repositories;

/// <summary>
/// Reads and writes the single row of webcam privacy settings.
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

    public async Task SetShouldEnableWebcamProtectionOnStartup(bool value)
    {
        await UpdateSettings(s => s.SetProperty(p => p.ShouldStartWebcamProtectionOnStartup, value));
    }

    public async Task<DateTime?> GetLastWebcamProtectionInstallTime()
    {
        var settings = await GetSettings().ConfigureAwait(continueOnCapturedContext: false);
        return settings!.LastWebcamProtectionInstallTime;
    }

    /// <summary>
    /// A null value is passed through unchanged, so calling this with null clears a stored install
    /// time.
    /// </summary>
    public async Task SetLastWebcamProtectionInstallTime(DateTime? value)
    {
        await UpdateSettings(s => s.SetProperty(p => p.LastWebcamProtectionInstallTime, value));
    }

    /// <summary>
    /// The stored column holds the opposite of this answer, so a stored false means the feature is
    /// enabled.
    /// </summary>
    public async Task<bool> IsWebcamProtectionFeatureEnabled()
    {
        var settings = await GetSettings().ConfigureAwait(continueOnCapturedContext: false);
        return !settings!.IsWebcamProtectionFeatureDisabled;
    }

    public async Task SetIsWebcamProtectionFeatureEnabled(bool value)
    {
        // The value is inverted before it is stored, so passing true writes
        // IsWebcamProtectionFeatureDisabled as false.
        await UpdateSettings(s => s.SetProperty(p => p.IsWebcamProtectionFeatureDisabled, !value));
    }
}
