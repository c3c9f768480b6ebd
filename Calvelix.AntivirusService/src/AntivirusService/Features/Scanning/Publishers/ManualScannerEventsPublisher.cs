/*
 * Turns the manual scanner's .NET events into service messages. Each handler maps the event
 * arguments to a service event type and hands it to PublishAndForget from the base class. The
 * handlers are attached once in the constructor and stay attached for the life of the object.
 * Overload resolution picks the right MapToEvent from the argument's static type. The using alias
 * makes a bare ScanStatisticsChanged mean the service's own event, so the scanner's event of the
 * same name is written out in full.
 */
using TelleRen.Core.Contracts.Common.Events;
using TelleRen.Core.Contracts.Scanning;
using TelleRen.Core.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.Scanning.Events;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using Calvelix.AntivirusService.Messaging;
using Calvelix.Messaging;
using ScanStatisticsChanged = Calvelix.AntivirusService.Features.Scanning.Events.ScanStatisticsChanged;

namespace Calvelix.AntivirusService.Features.Scanning.Publishers;

public class ManualScannerEventsPublisher : AntivirusEventsPublisherBase
{
    public ManualScannerEventsPublisher(IEventAggregator eventAggregator, IManualScanner manualScanner) : base(
        eventAggregator)
    {
        SubscribeToEvents(manualScanner);
    }

    private void SubscribeToEvents(IManualScanner manualScanner)
    {
        manualScanner.ScanStarted += (_, e) => PublishAndForget(MapToEvent(e));
        manualScanner.ScanFinished += (_, e) => PublishAndForget(MapToEvent(e));
        manualScanner.ThreatFound += (_, e) => PublishAndForget(MapToEvent(e));
        manualScanner.ScanStatisticsChanged += (_, e) => PublishAndForget(MapToEvent(e));
        // The arguments of this event are a plain ulong count, which selects the MapToEvent(ulong)
        // overload.
        manualScanner.TotalAmountOfFilesToBeScannedCalculated += (_, e) => PublishAndForget(MapToEvent(e));
    }

    /// <summary>
    /// Renames fields between the two event shapes: CurrentFilePath becomes FileName,
    /// FilesScannedCount becomes Number, and ProgressPercentage becomes Percentage.
    /// </summary>
    private static ScanStatisticsChanged MapToEvent(TelleRen.Core.Contracts.Scanning.Events.ScanStatisticsChanged e)
    {
        return new ScanStatisticsChanged
        {
            FileName = e.CurrentFilePath, Number = e.FilesScannedCount, Percentage = e.ProgressPercentage
        };
    }

    private static FileScanStarted MapToEvent(ScanStarted e)
    {
        return new FileScanStarted
        {
            ScanType = e.Type.ToExternal(), ScheduleId = e.ScheduleId, StartedAt = e.StartedAt, ScanId = e.ScanId
        };
    }

    /// <summary>
    /// ScanFinished has no data for start failures, cancel failures or exceptions, so those fields
    /// are fixed here: FailedToStart, FailedToCancel and WasCancelledBeforeStart are false,
    /// Exception is null, and LastInitializationStep is Complete. As a result, ScanAnalyticsManager
    /// reports FailedDuringInitialization False and ExceptionMessage "None" for scans coming from
    /// this source.
    /// </summary>
    private static FileScanCompleted MapToEvent(ScanFinished scanFinished)
    {
        return new FileScanCompleted
        {
            TotalFilesScanned = scanFinished.FilesScannedCount,
            TotalThreatsFound = scanFinished.ThreatsCount,
            TimePassed = scanFinished.TimePassed,
            WasCancelled = scanFinished.WasCancelled,
            WasCancelledBeforeStart = false,
            FailedToStart = false,
            CompletedAt = scanFinished.FinishedAt,
            WasScheduled = scanFinished.WasScheduled,
            WasError = scanFinished.WasError,
            FailedToCancel = false,
            IsSystemAction = false,
            LastInitializationStep = InitializationStep.Complete,
            ScanType = scanFinished.ScanType.ToExternal(),
            Exception = null,
            ScanId = scanFinished.ScanId,
            ScanPaths = scanFinished.ScanPaths
        };
    }

    private static TotalAmountOfFilesToBeScannedCalculated MapToEvent(ulong count)
    {
        return new TotalAmountOfFilesToBeScannedCalculated { FileCount = count };
    }

    private static ThreatFileFound MapToEvent(ThreatFound threatFound)
    {
        return new ThreatFileFound(threatFound.FilePath, threatFound.ThreatName, threatFound.ThreatType,
            threatFound.FoundTimeUtc, threatFound.FoundByRealtimeProtection);
    }
}
