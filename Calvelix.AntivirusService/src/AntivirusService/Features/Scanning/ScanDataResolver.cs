/*
 * On service start, closes out a scan left unfinished by an earlier run. If the latest stored scan
 * has no end date and the scanner is not running, the scan is marked aborted and given the current
 * UTC time as its end date. The constructor subscribes the instance to the event aggregator, and
 * that subscription is how ServiceStarted reaches HandleAsync.
 */
namespace Calvelix.AntivirusService.Features.Scanning;

using TelleRen.Persistence.Contracts.Scanning;
using Calvelix.AntivirusService.HostingEnvironment.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Timing;

public class ScanDataResolver : IScanDataResolver, IHandle<ServiceStarted>
{
    private readonly IScanRepository _scanRepository;
    private readonly TelleRen.Core.Contracts.Scanning.IManualScanner _scanner;
    private readonly ITimeProvider _time;
    public ScanDataResolver(IEventAggregator eventAggregator, IScanRepository scanRepository, TelleRen.Core.Contracts.Scanning.IManualScanner scanner, ITimeProvider time)
    {
        _scanRepository = scanRepository;
        _scanner = scanner;
        _time = time;

        eventAggregator.Subscribe(this, weakReference: false);
    }

    public async Task HandleAsync(ServiceStarted message, CancellationToken cancellationToken)
    {
        var latestScan = await _scanRepository.GetLatestScan();
        // Nothing needs closing when the latest scan already ended or a scan is still running. A
        // null latest scan also falls through here, and the check below handles it.
        if (latestScan is { EndDate: not null } || _scanner.IsScanning())
        {
            return;
        }

        // A null result means no scan was ever stored, so there is nothing to update.
        if(latestScan != null)
        {
            latestScan.WasAborted = true;
            latestScan.EndDate = _time.NowUtc();
            await _scanRepository.UpdateScan(latestScan);
        }
    }
}
