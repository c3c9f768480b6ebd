/*
 * Read-only view of scan progress: files scanned, elapsed time, type, state, and an optional
 * percentage and current file, with IsNotifying as the only settable member.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace TelleRen.Scan.Models;

public interface IScanDataModel
{
    public long FilesScanned { get; }
    public TimeSpan TimePassed { get; }
    public bool IsScanInProgress { get; }
    public bool IsScheduledScan { get; }
    public ScanType ScanType { get; }
    public InitializationStep ScanState { get; }
    public double? ProgressPercentage { get; }
    public string? CurrentFile { get; }
    public bool IsNotifying { get; set; }
}
