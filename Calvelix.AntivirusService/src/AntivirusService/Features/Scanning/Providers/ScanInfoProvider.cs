/*
 * Returns the FilesScanned value of the last completed scan of the given type by sending a
 * LastCompletedScanQuery through MediatR. The result is null when no completed scan of that type
 * exists.
 */
using MediatR;
using TelleRen.Core.Contracts.Scanning;
using TelleRen.Core.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using Calvelix.AntivirusService.Features.Scanning.Queries;

namespace Calvelix.AntivirusService.Features.Scanning.Providers;

public class ScanInfoProvider : IScanInfoProvider
{
    private readonly IMediator _mediator;

    public ScanInfoProvider(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task<long?> GetLastScanFileCount(ScanType scanType)
    {
        var lastScan = await _mediator.Send(new LastCompletedScanQuery
        {
            ScanType = scanType.ToExternal()
        });
        return lastScan?.FilesScanned;
    }
}
