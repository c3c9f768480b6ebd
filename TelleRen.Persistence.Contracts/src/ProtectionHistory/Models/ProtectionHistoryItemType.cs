/*
 * Protection history event kinds, implicitly numbered from ScanCompleted=0 to
 * MaliciousConnectionBlocked=17 in declaration order. Inserting or reordering a member shifts the
 * numbers of every member after it.
 */
namespace TelleRen.Persistence.Contracts.ProtectionHistory.Models;

public enum ProtectionHistoryItemType
{
    ScanCompleted,
    ScheduledScanStatusChanged,
    RealtimeProtectionStatusChanged,
    NetProtectionStatusChanged,
    WebcamProtectionStatusChanged,
    ThreatFound,
    FileBlocked,
    WebsiteBlocked,
    DomainBlocked,
    WebcamAccessBlocked,
    AntivirusInstalled,
    AntivirusRepaired,
    UpdateCompleted,
    ScanCancelled,
    UpdateFailed,
    MaliciousAddressBlocked,
    MaliciousDownloadBlocked,
    MaliciousConnectionBlocked
}
