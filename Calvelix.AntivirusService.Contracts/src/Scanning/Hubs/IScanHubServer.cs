/*
 * Asynchronous scan contract with state queries, four ways to start a scan, two of them taking a
 * CustomScanRequest, a stop call, and lookups of scans and their statistics by int id.
 */
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.AntivirusService.Contracts.Scanning.Hubs;

public interface IScanHubServer {
    Task<bool> IsScanning();
    Task StartFullScan();
    Task StartQuickScan();
    Task StartCustomScan(CustomScanRequest request);
    Task StartExternalDeviceScan(CustomScanRequest request);
    Task StopScan();
    Task<bool> CanScan();
    Task<Scan> GetActiveScan();
    Task<Scan> GetScan(int id);
    Task<bool> HasCompletedScan();
    Task<ScanStatisticsResponse> GetScanStatistics(int scanId);
    Task AddEmptyScan();
}
