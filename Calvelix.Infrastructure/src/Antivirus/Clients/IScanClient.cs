/*
 * Starts full, quick, custom (several paths) and external-device (one path) scans, cancels the
 * running scan, and reads the active scan or a past scan and its statistics by id.
 */
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface IScanClient
{
    Task<Result<bool>> IsScanning();
    Task<Result> StartFullScan();
    Task<Result> StartQuickScan();
    Task<Result> StartCustomScan(string[] paths);
    Task<Result> StartExternalDeviceScan(string path);
    Task<Result> CancelScan();
    Task<Result> AddEmptyScan();
    Task<Result<Scan>> GetActiveScan();
    Task<Result<Scan>> GetScan(int id);
    Task<Result<bool>> HasCompletedScan();
    Task<Result<ScanStatisticsResponse>> GetScanStatistics(int scanId);
}
