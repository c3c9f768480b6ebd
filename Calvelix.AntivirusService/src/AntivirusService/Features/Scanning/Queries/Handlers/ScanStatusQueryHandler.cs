/*
 * Answers both scan status queries directly from IsInitializationOrScanInProgress, without
 * awaiting anything. CanScanBeStarted returns the negation of that value, so the two queries give
 * opposite answers when asked at the same moment.
 */
using MediatR;
using Calvelix.AntivirusService.Features.Scanning.Starters;

namespace Calvelix.AntivirusService.Features.Scanning.Queries.Handlers;

public class ScanStatusQueryHandler : IRequestHandler<CanScanBeStartedQuery, bool>,
    IRequestHandler<IsScanInProgressQuery, bool>
{
    private readonly IScanStarter _scanStarter;

    public ScanStatusQueryHandler(IScanStarter scanStarter)
    {
        _scanStarter = scanStarter;
    }

    public Task<bool> Handle(CanScanBeStartedQuery request, CancellationToken cancellationToken)
    {
        bool canScanBeStarted = !_scanStarter.IsInitializationOrScanInProgress();
        return Task.FromResult(canScanBeStarted);
    }

    public Task<bool> Handle(IsScanInProgressQuery request, CancellationToken cancellationToken)
    {
        return Task.FromResult(_scanStarter.IsInitializationOrScanInProgress());
    }
}
