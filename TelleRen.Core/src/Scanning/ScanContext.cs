/*
 * Bundles a scan's state, its start command and its progress calculator, all required and fixed
 * once initialized.
 */
using TelleRen.Core.Contracts.Scanning.Models;
using TelleRen.Core.Scanning.ScanProgressStrategies;

namespace TelleRen.Core.Scanning;

public record ScanContext
{
    public required ScanState ScanState { get; init; }

    public required StartScanCommand Command { get; init; }

    public required IScanProgressCalculator ScanProgressCalculator { get; init; }
}
