/*
 * Server calls over detected threats: fetch the latest realtime protection threat, all unresolved
 * threats with details, and the count of unresolved realtime threats; read quarantine details; and
 * delete, restore or review threats.
 */
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using Calvelix.AntivirusService.Contracts.Models.Query;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public interface IThreatHubServer
    {
        Task<Threat> GetLatestRealtimeProtectionThreat();
        Task<List<ThreatQueryModel>> GetAllUnresolvedThreatsWithDetails();
        Task<long> GetUnresolvedRealtimeProtectionThreatsCount();
        Task<QuarantineDetails> GetQuarantineDetails();
        Task DeleteThreats();
        Task RestoreThreats();
        Task ReviewThreats();
        Task RestoreThreatToDirectory(int threatId, string directory);
        /// <summary>
        /// Sets or clears the deletion mark on one threat by id; the next two methods apply the
        /// mark to every threat.
        /// </summary>
        Task UpdateThreatMarkedForDeletion(int threatId, bool shouldBeDeleted);
        Task MarkAllThreatsForDeletion();
        Task UnmarkAllThreatsForDeletion();
        /// <summary>
        /// Turn quarantine auto-delete on or off; QuarantineDetails reports its state and start
        /// time.
        /// </summary>
        Task StartQuarantineAutoDelete();
        Task StopQuarantineAutoDelete();
    }
}
