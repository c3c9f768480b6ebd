using System.Text.Json.Serialization;

namespace Calvelix.AntivirusService.Contracts.ProtectionHistory.Models;

/// <summary>
/// Base of every protection history item; the derived record tells what happened. Lists are sent
/// as this base type, so each derived record is named here to travel with its type.
/// </summary>
[JsonPolymorphic]
[JsonDerivedType(typeof(ScanCompletedHistoryItem), nameof(ScanCompletedHistoryItem))]
[JsonDerivedType(typeof(ScheduledScanStatusChangedHistoryItem), nameof(ScheduledScanStatusChangedHistoryItem))]
[JsonDerivedType(typeof(RealtimeProtectionStatusChangedHistoryItem), nameof(RealtimeProtectionStatusChangedHistoryItem))]
[JsonDerivedType(typeof(NetProtectionStatusChangedHistoryItem), nameof(NetProtectionStatusChangedHistoryItem))]
[JsonDerivedType(typeof(WebcamProtectionStatusChangedHistoryItem), nameof(WebcamProtectionStatusChangedHistoryItem))]
[JsonDerivedType(typeof(ThreatFoundHistoryItem), nameof(ThreatFoundHistoryItem))]
[JsonDerivedType(typeof(MaliciousAddressBlockedHistoryItem), nameof(MaliciousAddressBlockedHistoryItem))]
[JsonDerivedType(typeof(MaliciousDownloadBlockedHistoryItem), nameof(MaliciousDownloadBlockedHistoryItem))]
[JsonDerivedType(typeof(WebcamAccessBlockedHistoryItem), nameof(WebcamAccessBlockedHistoryItem))]
[JsonDerivedType(typeof(UpdateCompletedHistoryItem), nameof(UpdateCompletedHistoryItem))]
[JsonDerivedType(typeof(AntivirusInstalledHistoryItem), nameof(AntivirusInstalledHistoryItem))]
[JsonDerivedType(typeof(AntivirusRepairedHistoryItem), nameof(AntivirusRepairedHistoryItem))]
public abstract record ProtectionHistoryItem
{
    public required long Id { get; init; }

    public required DateTime Time { get; init; }
}
