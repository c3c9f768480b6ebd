/*
 * Forwards scan and web exclusion operations to the exclusion hub of the antivirus connection, one
 * hub call per method. Queries use Get and return the value inside a Result, and changes use
 * Invoke and return a plain Result. Only GetScanExclusions adds logic of its own.
 */
using Calvelix.AntivirusService.Contracts.Exclusions.Hubs;
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class ExclusionClient : IExclusionClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public ExclusionClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    public async Task<Result<List<ScanExclusion>>> GetScanExclusions()
    {
        // await binds before ??, so the fallback replaces a null Result object, not a null list
        // inside a successful Result. The empty list becomes a successful Result through
        // FluentResults' implicit conversion from the value type.
        return await _antivirusConnection.ExclusionHub.Get(h => h.GetScanExclusions()) ?? new List<ScanExclusion>();
    }

    public async Task<Result> AddScanExclusions(ScanExclusion[] exclusions)
    {
        return await _antivirusConnection.ExclusionHub.Invoke(h => h.AddScanExclusions(exclusions));
    }

    public async Task<Result> RemoveScanExclusion(string exclusionPath)
    {
        return await _antivirusConnection.ExclusionHub.Invoke(h => h.RemoveScanExclusion(exclusionPath));
    }

    public async Task<Result<bool>> IsWebExclusionAdded(string address, WebExclusionType exclusionType)
    {
        return await _antivirusConnection.ExclusionHub.Get(h => h.IsWebExclusionAdded(address, exclusionType));
    }

    public async Task<Result<List<WebExclusion>>> GetWebExclusions()
    {
        return await _antivirusConnection.ExclusionHub.Get(h => h.GetWebExclusions());
    }

    public async Task<Result<int>> GetAllExclusionsCount()
    {
        return await _antivirusConnection.ExclusionHub.Get(h => h.GetAllExclusionsCount());
    }
    
    public async Task<Result> AddWebExclusion(string address, WebExclusionType exclusionType, bool shouldNotifyWhenAdded)
    {
        return await _antivirusConnection.ExclusionHub.Invoke(h => h.AddWebExclusion(address, exclusionType, shouldNotifyWhenAdded));
    }
    
    /// <summary>
    /// Web exclusions are removed by numeric id, while scan exclusions are removed by path.
    /// </summary>
    public async Task<Result> RemoveWebExclusion(int id)
    {
        return await _antivirusConnection.ExclusionHub.Invoke(h => h.RemoveWebExclusion(id));
    }
}
