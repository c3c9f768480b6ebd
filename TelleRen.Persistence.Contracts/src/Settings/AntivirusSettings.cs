/*
 * Settings entity gathering subscription expiry, realtime protection status, update and quarantine
 * auto-delete timestamps, migration and root certificate flags, license type and culture name.
 */
using TelleRen.Persistence.Contracts.License;
using TelleRen.Persistence.Contracts.RealtimeProtection;

namespace TelleRen.Persistence.Contracts.Settings;

public class AntivirusSettings
{
    public int Id { get; set; }

    public DateTime? SubscriptionValidUntil { get; set; }

    /// <summary>
    /// Nullable enum, so an unset status stays distinct from every defined value.
    /// </summary>
    public RealtimeProtectionStatus? RealtimeProtectionStatus { get; set; }

    public DateTime? LastUpdateDate { get; set; }

    public DateTime? QuarantineAutoDeleteStartedAt { get; set; }

    public bool IsScheduledScansMigrationCompleted { get; set; }

    public bool IsRootCertificateApproved { get; set; }

    public LicenseType CurrentLicenseType { get; set; }
    
    public string? CultureName { get; set; }
}
