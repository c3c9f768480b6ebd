/*
 * Asynchronous contract for detected threats: lookups by id or scan, counts, quarantine details,
 * bulk delete, restore and review, per-threat deletion marks with bulk mark and unmark, and
 * starting or stopping quarantine auto-delete.
 */
using Calvelix.AntivirusService.Contracts.Quarantine.Models;

namespace Calvelix.AntivirusService.Contracts.Threats.Hubs;

public interface IThreatHubServer {
    /// <summary>
    /// Single-threat lookups return a nullable Threat, so callers must handle null.
    /// </summary>
    Task<Threat?> GetLatestRealtimeProtectionThreat();
    Task<List<ThreatQueryModel>> GetAllUnresolvedThreatsWithDetails();
    Task<Threat[]> GetScanThreats(int scanId);
    Task<Threat?> GetThreat(int id);
    Task<long> GetUnresolvedRealtimeProtectionThreatsCount();
    Task<QuarantineDetails> GetQuarantineDetails();
    Task DeleteThreats();
    Task RestoreThreats();
    Task ReviewThreats();
    Task RestoreThreatToDirectory(int threatId, string directory);
    Task UpdateThreatMarkedForDeletion(int threatId, bool shouldBeDeleted);
    Task MarkAllThreatsForDeletion();
    Task UnmarkAllThreatsForDeletion();
    Task StartQuarantineAutoDelete();
    Task StopQuarantineAutoDelete();
}
