/*
 * Implements the client-facing scan hub contract by turning each call into a MediatR command or
 * query and awaiting it; the hub keeps no scan state of its own. The four start calls each build a
 * StartScanCommand. They differ only in scan type, and the custom and external-device calls also
 * pass the request paths through. Status and lookup calls forward to queries and return the
 * handler's answer unchanged. This means all rules about whether a scan may start live in the
 * handlers, not here.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.Scanning.Hubs;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.Scanning.Commands;
using Calvelix.AntivirusService.Features.Scanning.Queries;

namespace Calvelix.AntivirusService.Features.Scanning.Hubs;

public class ScanHub : IScanHubServer
{
    private readonly IMediator _mediator;

    public ScanHub(IMediator mediator)
    {
        _mediator = mediator;
    }

    /// <summary>
    /// Only the send is awaited; whatever the command handler returns is discarded, so callers
    /// learn of success only through exceptions or later queries.
    /// </summary>
    public async Task StartFullScan()
    {
        await _mediator.Send(new StartScanCommand
        {
            ScanType = ScanType.Full
        });
    }

    public async Task StartQuickScan()
    {
        await _mediator.Send(new StartScanCommand
        {
            ScanType = ScanType.Quick
        });
    }

    public async Task StartCustomScan(CustomScanRequest request)
    {
        await _mediator.Send(new StartScanCommand
        {
            ScanType = ScanType.SelectedFiles,
            Paths = request.Paths,
        });
    }
    
    /// <summary>
    /// Reuses the custom scan request shape, so the only thing that separates an external-device
    /// scan from a custom scan is the ScanType set on the command.
    /// </summary>
    public async Task StartExternalDeviceScan(CustomScanRequest request)
    {
        await _mediator.Send(new StartScanCommand
        {
            ScanType = ScanType.ExternalDevice,
            Paths = request.Paths,
        });
    }
    
    public async Task StopScan()
    {
        await _mediator.Send(new StopScanCommand());
    }

    public async Task AddEmptyScan()
    {
        await _mediator.Send(new AddEmptyScanCommand());
    }
    
    /// <summary>
    /// Whether a scan may start and whether one is running are answered by two separate queries, so
    /// a caller checking both gets two independent reads.
    /// </summary>
    public async Task<bool> CanScan()
    {
        return await _mediator.Send(new CanScanBeStartedQuery());
    }

    public async Task<bool> IsScanning()
    {
        return await _mediator.Send(new IsScanInProgressQuery());
    }

    public async Task<Scan?> GetActiveScan()
    {
        return await _mediator.Send<Scan?>(new ActiveScanQuery());
    }

    public async Task<Scan?> GetScan(int id)
    {
        return await _mediator.Send(new ScanQuery {Id = id});
    }

    public async Task<bool> HasCompletedScan()
    {
        return await _mediator.Send(new HasAnyScanCompletedQuery());
    }

    public async Task<ScanStatisticsResponse> GetScanStatistics(int scanId)
    {
        return await _mediator.Send(new ScanStatisticsQuery { Id = scanId });
    }
}
