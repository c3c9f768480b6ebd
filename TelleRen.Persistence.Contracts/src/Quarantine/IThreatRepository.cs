/*
 * Async contract over stored threats, which can be fetched by int id, by file path, in bulk by
 * ids, or by the int id of the scan they belong to. Several queries filter on unresolved threats.
 * Two methods set the deletion mark: one for a single threat, one for all unresolved threats at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelleRen.Persistence.Contracts.Quarantine
{
    public interface IThreatRepository
  {
    Task<Threat> GetThreat( int threatId );

    Task<Threat> GetThreat( string path );

    Task<List<Threat>> GetThreats( IEnumerable<int> threatIds );

    Task<List<string>> GetThreatQuarantineIds();

    Task<bool> HasUnresolvedThreats();

    Task<List<Threat>> GetAllUnresolvedThreatsFoundEarlierThan( DateTime time );

    Task<List<Threat>> GetThreatsToResolve();

    Task AddThreat( Threat threat );

    Task UpdateMultiple( Threat[] items );

    Task UpdateMarkForDeletion( int threatId, bool shouldBeDeleted );

    /// <summary>
    /// Returns a long count, unlike the int counts used by the other contracts here.
    /// </summary>
    Task<long> CountUnresolvedRealtimeProtectionThreats();

    Task<Threat> GetLatestRealtimeProtectionThreat();

    Task SetMarkedForDeletionForAllUnresolvedThreats( bool value );

    Task ReviewThreats();
    
    Task<List<ThreatDetailsModel>> GetAllUnresolvedThreatsWithDetails();

    Task<List<Threat>> GetScanThreats( int scanId );

    Task RemoveAllThreats();
  }
}
