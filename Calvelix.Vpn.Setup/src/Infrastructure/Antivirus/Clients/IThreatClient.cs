/*
 * Asynchronous threat and quarantine contract. It reads the latest realtime threat, an unresolved
 * count as long, unresolved threats with details and quarantine details. Bulk calls delete,
 * restore and review threats; per-threat calls restore to a directory or set deletion marking; and
 * quarantine auto-delete can be started and stopped.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using Calvelix.AntivirusService.Contracts.Models.Query;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public interface IThreatClient
    {
        Task<Threat> GetLatestRealtimeProtectionThreat();

        Task<long> GetUnresolvedRealtimeProtectionThreatsCount();

        Task<List<ThreatQueryModel>> GetAllUnresolvedThreatsWithDetails();

        Task<QuarantineDetails> GetQuarantineDetails();

        Task DeleteThreats();

        Task RestoreThreats();

        Task ReviewThreats();

        Task RestoreThreatToDirectory(int threatId, string directory);

        /// <summary>
        /// Sets one threat's mark; MarkAllThreatsForDeletion and UnmarkAllThreatsForDeletion do the
        /// same in bulk.
        /// </summary>
        Task UpdateThreatMarkedForDeletion(int threatId, bool shouldBeDeleted);

        Task MarkAllThreatsForDeletion();

        Task UnmarkAllThreatsForDeletion();

        Task StartQuarantineAutoDelete();

        Task StopQuarantineAutoDelete();
    }
}
