/*
 * Covers threats found by real-time protection and by scans, and the quarantine that holds them.
 * Bulk calls such as DeleteThreats take no ids, while per-threat calls take a threat id. Threats
 * can be marked for deletion one at a time or all together, and quarantine auto-delete can be
 * started or stopped.
 */
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface IThreatClient
{
    Task<Result<Threat>> GetLatestRealtimeProtectionThreat();
    Task<Result<long>> GetUnresolvedRealtimeProtectionThreatsCount();
    Task<Result<List<ThreatQueryModel>>> GetAllUnresolvedThreatsWithDetails();
    Task<Result<Threat[]>> GetScanThreats(int scanId);
    Task<Result<Threat>> GetThreat(int id);
    Task<Result<QuarantineDetails>> GetQuarantineDetails();
    Task<Result> DeleteThreats();
    Task<Result> RestoreThreats();
    Task<Result> ReviewThreats();
    Task<Result> RestoreThreatToDirectory(int threatId, string directory);
    Task<Result> UpdateThreatMarkedForDeletion(int threatId, bool shouldBeDeleted);
    Task<Result> MarkAllThreatsForDeletion();
    Task<Result> UnmarkAllThreatsForDeletion();
    Task<Result> StartQuarantineAutoDelete();
    Task<Result> StopQuarantineAutoDelete();
}
