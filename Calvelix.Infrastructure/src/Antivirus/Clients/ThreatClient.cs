/*
 * Passes threat and quarantine operations to the antivirus hub connection, with each method making
 * one call on ThreatHubTolerant and none using another hub. Reads such as the latest realtime
 * threat, the unresolved counts, per-scan threats and quarantine details go through Get and return
 * a typed Result. Actions on the quarantine go through Invoke and return a plain Result. Deletion
 * marks are set per threat by UpdateThreatMarkedForDeletion or in bulk by the mark and unmark
 * calls. These marks live on the hub side, and this class keeps no copy of them.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class ThreatClient : IThreatClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public ThreatClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    public async Task<Result<Threat>> GetLatestRealtimeProtectionThreat()
    {
        return await _antivirusConnection.ThreatHubTolerant.Get(h => h.GetLatestRealtimeProtectionThreat());
    }

    public async Task<Result<long>> GetUnresolvedRealtimeProtectionThreatsCount()
    {
        return await _antivirusConnection.ThreatHubTolerant.Get(h => h.GetUnresolvedRealtimeProtectionThreatsCount());
    }

    public async Task<Result<List<ThreatQueryModel>>> GetAllUnresolvedThreatsWithDetails()
    {
        return await _antivirusConnection.ThreatHubTolerant.Get(h => h.GetAllUnresolvedThreatsWithDetails());
    }

    public async Task<Result<QuarantineDetails>> GetQuarantineDetails()
    {
        return await _antivirusConnection.ThreatHubTolerant.Get(h => h.GetQuarantineDetails());
    }

    /// <summary>
    /// DeleteThreats, RestoreThreats and ReviewThreats take no ids, so this client does not choose
    /// which threats they affect.
    /// </summary>
    public async Task<Result> DeleteThreats()
    {
        return await _antivirusConnection.ThreatHubTolerant.Invoke(h => h.DeleteThreats());
    }

    public async Task<Result> RestoreThreats()
    {
        return await _antivirusConnection.ThreatHubTolerant.Invoke(h => h.RestoreThreats());
    }

    public async Task<Result> ReviewThreats()
    {
        return await _antivirusConnection.ThreatHubTolerant.Invoke(h => h.ReviewThreats());
    }

    /// <summary>
    /// Restores one threat, chosen by id, into the given directory; the directory string is passed
    /// on without checks.
    /// </summary>
    public async Task<Result> RestoreThreatToDirectory(int threatId, string directory)
    {
        return await _antivirusConnection.ThreatHubTolerant.Invoke(h => h.RestoreThreatToDirectory(threatId, directory));
    }

    public async Task<Result> UpdateThreatMarkedForDeletion(int threatId, bool shouldBeDeleted)
    {
        return await _antivirusConnection.ThreatHubTolerant.Invoke(h => h.UpdateThreatMarkedForDeletion(threatId, shouldBeDeleted));
    }

    public async Task<Result> MarkAllThreatsForDeletion()
    {
        return await _antivirusConnection.ThreatHubTolerant.Invoke(h => h.MarkAllThreatsForDeletion());
    }

    public async Task<Result> UnmarkAllThreatsForDeletion()
    {
        return await _antivirusConnection.ThreatHubTolerant.Invoke(h => h.UnmarkAllThreatsForDeletion());
    }

    /// <summary>
    /// Starting and stopping auto-delete are separate hub calls and no state is tracked here, so a
    /// repeated start or stop is passed straight to the hub.
    /// </summary>
    public async Task<Result> StartQuarantineAutoDelete()
    {
        return await _antivirusConnection.ThreatHubTolerant.Invoke(h => h.StartQuarantineAutoDelete());
    }

    public async Task<Result> StopQuarantineAutoDelete()
    {
        return await _antivirusConnection.ThreatHubTolerant.Invoke(h => h.StopQuarantineAutoDelete());
    }

    public async Task<Result<Threat[]>> GetScanThreats(int scanId)
    {
        return await _antivirusConnection.ThreatHubTolerant.Get(h => h.GetScanThreats(scanId));
    }

    public async Task<Result<Threat>> GetThreat(int id)
    {
        return await _antivirusConnection.ThreatHubTolerant.Get(h => h.GetThreat(id));
    }
}
