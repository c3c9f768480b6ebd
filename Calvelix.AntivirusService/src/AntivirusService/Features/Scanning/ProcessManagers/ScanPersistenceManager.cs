/*
 * Listens for FileScanCompleted events and writes each scan's final results back to its stored
 * record. The constructor registers the instance with the event aggregator, so it receives events
 * from the moment it is built. The handler loads the scan by id, copies the end date, file count,
 * cancellation flag and start-failure flag, then saves it.
 */
using Calvelix.AntivirusService.Features.Scanning.Events;
using TelleRen.Persistence.Contracts.Scanning;
using Calvelix.Messaging;
using NLog;

namespace Calvelix.AntivirusService.Features.Scanning.ProcessManagers;

public class ScanPersistenceManager : IHandle<FileScanCompleted>
{
    private readonly IScanRepository _scanRepository;
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public ScanPersistenceManager(IScanRepository scanRepository, IEventAggregator eventAggregator)
    {
        _scanRepository = scanRepository;
        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(FileScanCompleted message, CancellationToken cancellationToken)
    {
        Scan? scan = await _scanRepository.GetScan(message.ScanId);
        
        // A missing record is only logged. The event is dropped with no update and no exception.
        if (scan is null)
        {
            _logger.Warn("Could not update current scan because it was not found.");
            return;
        }

        scan.EndDate = message.CompletedAt;
        scan.FilesScanned = message.TotalFilesScanned;
        scan.WasAborted = message.WasCancelled;
        scan.FailedToStart = message.FailedToStart;
        
        await _scanRepository.UpdateScan(scan);
    }
}
