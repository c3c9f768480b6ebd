/*
 * Contract whose GetOrExcludePathsForScan asynchronously returns an array of path strings for the
 * given scan type.
 */
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Managers;

public interface IExternalDeviceForScanProvider
{
    Task<string[]> GetOrExcludePathsForScan(ScanType scanType);
}
