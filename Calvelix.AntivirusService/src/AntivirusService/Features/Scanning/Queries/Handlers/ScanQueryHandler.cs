/*
 * Answers MediatR scan queries from the scan repository. The only exception is the active scan,
 * whose id comes from the manual scanner before the scan is looked up in the repository. The alias
 * makes Scan refer to the contract model, so the persistence model is written out in full wherever
 * it appears. Persistence scan types are converted to contract types with the ToExternal mappers,
 * and requested types are converted the other way with ToPersistence.
 */
using MediatR;
using TelleRen.Core.Contracts.Scanning;
using TelleRen.Persistence.Contracts.Scanning;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using Scan = Calvelix.AntivirusService.Contracts.Scanning.Models.Scan;

namespace Calvelix.AntivirusService.Features.Scanning.Queries.Handlers;

public class ScanQueryHandler : IRequestHandler<LastCompletedScanQuery, Scan?>,
    IRequestHandler<ActiveScanQuery, Scan?>,
    IRequestHandler<ScanQuery, Scan?>,
    IRequestHandler<HasAnyScanCompletedQuery, bool>,
    IRequestHandler<ScanStatisticsQuery, ScanStatisticsResponse>
{
    private readonly IScanRepository _scanRepository;
    private readonly IManualScanner _manualScanner;

    public ScanQueryHandler(IScanRepository scanRepository, IManualScanner manualScanner)
    {
        _scanRepository = scanRepository;
        _manualScanner = manualScanner;
    }

    /// <summary>
    /// Returns null in two cases: when no scan is active, and when the active id has no record in
    /// the repository.
    /// </summary>
    public async Task<Scan?> Handle(ActiveScanQuery request, CancellationToken cancellationToken)
    {
        int? activeScanId = _manualScanner.GetActiveScanId();
        if (activeScanId == null) return null;
        return await GetScanFromRepository((int)activeScanId);
    }

    public async Task<bool> Handle(HasAnyScanCompletedQuery request, CancellationToken cancellationToken)
    {
        return await _scanRepository.HasCompletedScan();
    }

    /// <summary>
    /// The requested type is converted to the persistence enum for the lookup, and a found scan is
    /// converted back with ToExternal.
    /// </summary>
    public async Task<Scan?> Handle(LastCompletedScanQuery request, CancellationToken cancellationToken)
    {
        TelleRen.Persistence.Contracts.Scanning.Scan? lastCompletedScan = await _scanRepository.GetLastCompletedScan(request.ScanType.ToPersistence());
        return lastCompletedScan == null ? null : lastCompletedScan.ToExternal();
    }

    public async Task<Scan?> Handle(ScanQuery request, CancellationToken cancellationToken)
    {
        return await GetScanFromRepository(request.Id);
    }

    /// <summary>
    /// The repository result is used without a null check, and only ScanId and the two threat
    /// totals are copied into the response.
    /// </summary>
    public async Task<ScanStatisticsResponse> Handle(ScanStatisticsQuery request, CancellationToken cancellationToken)
    {
        ScanStatistics scanStatistics = await _scanRepository.GetScanStatistics(request.Id);

        return new ScanStatisticsResponse
        {
            ScanId = scanStatistics.ScanId,
            TotalThreatsByType = scanStatistics.TotalThreatsByType,
            TotalThreatsFound = scanStatistics.TotalThreatsFound
        };
    }

    /// <summary>
    /// Builds the contract Scan field by field here, rather than through the ToExternal used for
    /// the last completed scan. A field added to the contract Scan stays unset for these queries
    /// until it is listed here.
    /// </summary>
    private async Task<Scan?> GetScanFromRepository(int id)
    {
        TelleRen.Persistence.Contracts.Scanning.Scan? scan = await _scanRepository.GetScan(id);
        if (scan == null) return null;

        return new Scan
        {
            ScheduleId = scan.ScheduleId,
            Type = scan.Type.ToExternal(),
            StartDate = scan.StartDate,
            EndDate = scan.EndDate,
            FailedToStart = scan.FailedToStart,
            FilesScanned = scan.FilesScanned,
            WasAborted = scan.WasAborted,
            Id = scan.Id
        };
    }
}
