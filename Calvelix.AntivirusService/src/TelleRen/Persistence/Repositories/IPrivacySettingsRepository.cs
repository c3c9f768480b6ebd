namespace TelleRen.Persistence.Repositories;

using System;
using System.Threading.Tasks;

/// <summary>
/// Persisted webcam protection settings: whether to enable on startup, the last driver install
/// time, and the feature flag.
/// </summary>
public interface IPrivacySettingsRepository
{
    Task<bool> ShouldEnableWebcamProtectionOnStartup();

    Task SetShouldEnableWebcamProtectionOnStartup(bool value);

    /// <summary>
    /// Null means no install time has been stored.
    /// </summary>
    Task<DateTime?> GetLastWebcamProtectionInstallTime();

    Task SetLastWebcamProtectionInstallTime(DateTime? value);

    Task<bool> IsWebcamProtectionFeatureEnabled();

    /// <summary>
    /// Sets the value of the WebcamProtectionFeatureEnabled setting to <paramref name="value"/>.
    /// </summary>
    Task SetIsWebcamProtectionFeatureEnabled(bool value);
}
