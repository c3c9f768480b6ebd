/*
 * Async contract for webcam protection settings: two boolean flags, each with a non-nullable
 * getter and a setter, and a nullable install time that can be set back to null.
 */
using System;
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.WebcamProtection;

public interface IPrivacySettingsRepository
{
  #region Start On Startup

  Task<bool> ShouldEnableWebcamProtectionOnStartup();

  Task SetShouldEnableWebcamProtectionOnStartup( bool value );

  #endregion

  Task<DateTime?> GetLastWebcamProtectionInstallTime();

  Task SetLastWebcamProtectionInstallTime( DateTime? value );

  Task<bool> IsWebcamProtectionFeatureEnabled();

  Task SetIsWebcamProtectionFeatureEnabled( bool value );
}
