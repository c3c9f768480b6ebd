/*
 * Asynchronous contract for scan exclusions, removed by path, and web exclusions, added by address
 * and type but removed by an int id. Scan exclusions are added as an array in one call but removed
 * one at a time.
 */
using Calvelix.AntivirusService.Contracts.Exclusions.Models;

namespace Calvelix.AntivirusService.Contracts.Exclusions.Hubs;

public interface IExclusionHubServer {
    Task<List<ScanExclusion>> GetScanExclusions();
    Task AddScanExclusions(ScanExclusion[] exclusions);
    Task RemoveScanExclusion(string exclusionPath);
    Task<bool> IsWebExclusionAdded(string address, WebExclusionType exclusionType);
    Task<List<WebExclusion>> GetWebExclusions();
    Task AddWebExclusion(string address, WebExclusionType exclusionType, bool shouldNotifyWhenAdded);
    Task RemoveWebExclusion(int id);
    Task<int> GetAllExclusionsCount();
}
