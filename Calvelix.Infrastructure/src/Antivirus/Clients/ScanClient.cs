/*
 * Forwards scan requests to the scan hub of a shared antivirus hub connection, making one hub call
 * per method. Queries go through the connection's Get and return a typed Result. Commands go
 * through Invoke and return a plain Result, so callers read the outcome from the returned result
 * rather than from anything kept here. The class holds no state besides the injected connection,
 * so its methods can be called in any order.
 */
using System;
using System.Threading.Tasks;
using FluentResults;
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class ScanClient : IScanClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public ScanClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    public async Task<Result<bool>> IsScanning()
    {
        return await _antivirusConnection.ScanHub.Get(h => h.IsScanning());
    }

    public async Task<Result> StartFullScan()
    {
        return await _antivirusConnection.ScanHub.Invoke(h => h.StartFullScan());
    }

    public async Task<Result> StartQuickScan()
    {
        return await _antivirusConnection.ScanHub.Invoke(h => h.StartQuickScan());
    }

    public async Task<Result> StartCustomScan(string[] paths)
    {
        var request = new CustomScanRequest { Paths = paths };
        return await _antivirusConnection.ScanHub.Invoke(h => h.StartCustomScan(request));
    }

    /// <summary>
    /// The single device path is wrapped in a one-element array, so this reuses the
    /// CustomScanRequest shape from StartCustomScan and only the hub method differs.
    /// </summary>
    public async Task<Result> StartExternalDeviceScan(string path)
    {
        var request = new CustomScanRequest { Paths = new[] { path } };
        return await _antivirusConnection.ScanHub.Invoke(h => h.StartExternalDeviceScan(request));
    }

    /// <summary>
    /// Although it is named for cancelling, this calls the hub's StopScan.
    /// </summary>
    public async Task<Result> CancelScan()
    {
        return await _antivirusConnection.ScanHub.Invoke(h => h.StopScan());
    }

    public async Task<Result<Scan>> GetScan(int id)
    {
        return await _antivirusConnection.ScanHub.Get(h => h.GetScan(id));
    }

    public async Task<Result<bool>> HasCompletedScan()
    {
        return await _antivirusConnection.ScanHub.Get(h => h.HasCompletedScan());
    }

    public async Task<Result<Scan>> GetActiveScan()
    {
        return await _antivirusConnection.ScanHub.Get(h => h.GetActiveScan());
    }

    public async Task<Result<ScanStatisticsResponse>> GetScanStatistics(int scanId)
    {
        return await _antivirusConnection.ScanHub.Get(h => h.GetScanStatistics(scanId));
    }

    public async Task<Result> AddEmptyScan()
    {
        return await _antivirusConnection.ScanHub.Invoke(h => h.AddEmptyScan());
    }
}
