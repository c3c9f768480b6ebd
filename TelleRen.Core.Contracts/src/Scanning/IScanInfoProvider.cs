/*
 * Gets the file count of the last scan of a given type; the result is nullable.
 */
using TelleRen.Core.Contracts.Scanning.Models;

namespace TelleRen.Core.Contracts.Scanning;

public interface IScanInfoProvider
{
    Task<long?> GetLastScanFileCount(ScanType scanType);
}
