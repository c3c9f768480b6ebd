/*
 * Manages scan exclusions, which are identified by path, and web exclusions, which are identified
 * by an address plus a WebExclusionType; every call returns a FluentResults Result.
 */
using Calvelix.AntivirusService.Contracts.Exclusions.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface IExclusionClient
{
    Task<Result<List<ScanExclusion>>> GetScanExclusions();
    Task<Result> AddScanExclusions(ScanExclusion[] exclusions);
    Task<Result> RemoveScanExclusion(string exclusionPath);
    Task<Result<bool>> IsWebExclusionAdded(string address, WebExclusionType exclusionType);
    Task<Result<List<WebExclusion>>> GetWebExclusions();
    Task<Result<int>> GetAllExclusionsCount();
    Task<Result> AddWebExclusion(string address, WebExclusionType exclusionType, bool shouldNotifyWhenAdded = true);
    /// <summary>
    /// Removal takes an integer id, whereas adding and checking a web exclusion use the address
    /// string.
    /// </summary>
    Task<Result> RemoveWebExclusion(int id);
}
