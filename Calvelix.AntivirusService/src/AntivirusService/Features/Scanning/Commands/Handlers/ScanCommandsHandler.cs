/*
 * Handles the scan commands sent through MediatR. A start builds a ScanRequest with no schedule id
 * and hands it to the scan starter without awaiting it. A stop cancels through the same starter.
 * An empty-scan command writes a scan record of type None straight to the repository.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using Calvelix.AntivirusService.Features.Scanning.Starters;
using TelleRen.Persistence.Contracts.Scanning;
using Calvelix.Utilities;
using Calvelix.Utilities.Timing;
using ScanType = Calvelix.AntivirusService.Contracts.Scanning.Models.ScanType;


namespace Calvelix.AntivirusService.Features.Scanning.Commands.Handlers;

public class ScanCommandsHandler : IRequestHandler<StartScanCommand>, IRequestHandler<StopScanCommand>, IRequestHandler<AddEmptyScanCommand>
{
    private readonly IScanStarter _scanStarter;
    private readonly ITimeProvider _timeProvider;
    private readonly IScanRepository _scanRepository;

    public ScanCommandsHandler(
        IScanStarter scanStarter, 
        IScanRepository scanRepository, 
        ITimeProvider timeProvider)
    {
        _scanStarter = scanStarter;
        _scanRepository = scanRepository;
        _timeProvider = timeProvider;
    }

    public async Task Handle(AddEmptyScanCommand request, CancellationToken cancellationToken)
    {
        // One timestamp is used for both the start and end times, so the record has zero duration.
        var currentUtcTime = _timeProvider.NowUtc();
        
        await _scanRepository.AddScan(ScanType.None.ToPersistence(), 0, currentUtcTime, currentUtcTime);
    }

    public Task Handle(StartScanCommand request, CancellationToken cancellationToken)
    {
        var model = new ScanRequest(request.Paths, request.ScanType, scheduleId: null);
        
        // The scan is not awaited. The handler returns at once, and the caller never sees the
        // scan's completion or its exceptions.
        _scanStarter.StartAsync(model).Forget();
        
        return Task.CompletedTask;
    }

    public Task Handle(StopScanCommand request, CancellationToken cancellationToken)
    {
        _scanStarter.Cancel(false);
        
        return Task.CompletedTask;
    }
}
