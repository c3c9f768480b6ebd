/*
 * Contract for manual scans, which must be disposed when no longer needed. A scan starts from a
 * command and can be cancelled, with the outcome reported. Callers can check whether a scan is
 * running and get the active scan identifier. Events report the start, statistics, threats, the
 * total file count and the finish.
 */
using TelleRen.Core.Contracts.Common.Events;
using TelleRen.Core.Contracts.Scanning.Events;
using TelleRen.Core.Contracts.Scanning.Models;

namespace TelleRen.Core.Contracts.Scanning;

public interface IManualScanner : IDisposable
{
    event EventHandler<ScanFinished> ScanFinished;
    event EventHandler<ScanStarted> ScanStarted;
    event EventHandler<ScanStatisticsChanged> ScanStatisticsChanged;
    event EventHandler<ThreatFound> ThreatFound;
    event EventHandler<ulong> TotalAmountOfFilesToBeScannedCalculated;

    bool IsScanning();
    int? GetActiveScanId();
    Task StartScan(StartScanCommand command);
    Task<bool> TryCancelScan();
}
