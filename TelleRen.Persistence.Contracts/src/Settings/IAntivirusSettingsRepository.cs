/*
 * Async contract in which GetAntivirusSettings returns a whole AntivirusSettings object, while
 * single values are written through separate methods. Most values come in save and get pairs, but
 * realtime protection status and license type have only a setter here.
 */
using System;
using System.Threading.Tasks;
using TelleRen.Persistence.Contracts.License;
using TelleRen.Persistence.Contracts.RealtimeProtection;

namespace TelleRen.Persistence.Contracts.Settings
{
    public interface IAntivirusSettingsRepository
  {
    Task<AntivirusSettings> GetAntivirusSettings();

    Task SaveAntivirusSubscriptionExpirationDate(DateTime? expiresAt);
    Task<DateTime?> GetAntivirusSubscriptionExpirationDate();

    Task SetRealtimeProtectionStatus( RealtimeProtectionStatus status );

    /// <summary>
    /// The DateTime type does not enforce a kind, so callers must pass a UTC value themselves.
    /// </summary>
    Task SaveLastUpdateUtcDate( DateTime updateTime );

    Task<DateTime> GetLastUpdateUtcDate();

    Task SaveQuarantineAutoDeleteStartedAt( DateTime? startedAt );

    Task<DateTime?> GetQuarantineAutoDeleteStartedAt();

    Task<bool> IsScheduledScansMigrationCompleted();

    Task SaveIsScheduledScansMigrationCompleted( bool isCompleted );

    Task SaveIsRootCertApproved( bool isApproved );

    Task<bool> GetIsRootCertificateApproved();

    Task SaveCurrentLicenseType( LicenseType licenseType );

    Task<string> GetCultureName();
    Task SaveCultureName( string cultureName );
  }
}
