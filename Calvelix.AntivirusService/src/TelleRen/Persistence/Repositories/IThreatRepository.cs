/*
 * Persists detected threats. Callers can look threats up by id, path or id list; query unresolved,
 * new, ignored and real-time protection threats; add threats; update one or many; mark every
 * unresolved threat for deletion; and review threats.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Calvelix.AntivirusService.Contracts.Models.Persistence;
using Calvelix.AntivirusService.Contracts.Models.Query;

namespace TelleRen.Persistence.Repositories
{
    public interface IThreatRepository
    {
        Task<Threat> GetThreat(int threatId);
        Task<Threat> GetThreat(string path);
        Task<List<Threat>> GetThreats(IEnumerable<int> threatIds);

        Task<bool> HasUnresolvedThreats();

        Task<List<Threat>> GetAllUnresolvedThreatsFoundEarlierThan(DateTime time);

        Task<List<Threat>> GetThreatsToResolve();

        Task<bool> HasNewThreats();

        Task<bool> HasIgnoredThreats();

        Task AddThreat(Threat threat);

        /// <summary>
        /// Generic over the item type, so callers can update arrays of any type the repository
        /// accepts.
        /// </summary>
        Task UpdateMultiple<T>(T[] items);

        /// <summary>
        /// The change is passed as an expression tree rather than a delegate, so it can be
        /// inspected as well as run.
        /// </summary>
        Task UpdateThreat(int id, Expression<Func<Threat>> expression);

        Task<long> CountUnresolvedRealtimeProtectionThreats();

        Task<Threat> GetLatestRealtimeProtectionThreat();

        Task SetMarkedForDeletionForAllUnresolvedThreats(bool value);

        Task ReviewThreats();

        Task<List<ThreatQueryModel>> GetAllUnresolvedThreatsWithDetails();
    }
}
