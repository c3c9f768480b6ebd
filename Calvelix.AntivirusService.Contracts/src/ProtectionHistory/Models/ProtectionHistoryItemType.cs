/*
 * Twelve kinds of history entry, numbered 0 to 11 in declaration order; inserting or reordering
 * members changes the number behind each name.
 */
namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

public enum ProtectionHistoryItemType {
    ScanCompleted,
    ScheduledScanUpdated,
    RealtimeProtectionStatusChanged,
    NetProtectionStatusChanged,
    WebcamProtectionStatusChanged,
    ThreatFound,
    FileBlocked,
    WebsiteBlocked,
    DomainBlocked,
    WebcamAccessBlocked,
    AntivirusInstalled,
    UpdateCompleted
}
