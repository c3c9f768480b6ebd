/*
 * Bridges the manual scanner's .NET events into the application's event aggregator. The
 * constructor attaches handlers to four scanner events, and each handler maps the scanner's
 * payload into an application event before passing it to the base class's PublishAndForget. The
 * mappers copy fields, convert scan types through ScanModelMapper, and fill the completion flags
 * that ScanFinished does not supply with fixed values.
 */
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.Scanning.Events;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using TelleRen.Core.Contracts.Scanning;
using TelleRen.Core.Contracts.Scanning.Events;
using Calvelix.Messaging;
using ThreatFound = TelleRen.Core.Contracts.Common.Events.ThreatFound;

namespace Calvelix.AntivirusService.Messaging
{
    public class ManualScannerEventsPublisher : AntivirusEventsPublisherBase
    {
        public ManualScannerEventsPublisher(IEventAggregator eventAggregator,
            IManualScanner manualScanner) : base(eventAggregator)
        {
            SubscribeToEvents(manualScanner);
        }

        private void SubscribeToEvents(IManualScanner manualScanner)
        {
            // Each lambda selects its MapToEvent overload by the argument's type, so handling a
            // new scanner event requires a matching overload.
            manualScanner.ScanStarted += (_, e) => PublishAndForget(MapToEvent(e));
            manualScanner.ScanFinished += (_, e) => PublishAndForget(MapToEvent(e));
            manualScanner.ThreatFound += (_, e) => PublishAndForget(MapToEvent(e));
            manualScanner.ScanStatisticsChanged += (_, e) => PublishAndForget(MapToEvent(e));
        }

        private static FileScanned MapToEvent(ScanStatisticsChanged e)
        {
            return new FileScanned
            {
                FileName = e.CurrentFilePath,
                Number = (int)e.FilesScannedCount
            };
        }

        private static FileScanStarted MapToEvent(ScanStarted e)
        {
            return new FileScanStarted
            {
                ScanType = ScanModelMapper.ToExternal(e.Type),
                ScheduleId = e.ScheduleId,
                StartedAt = e.StartedAt,
                ScanId = e.ScanId
            };
        }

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
#pragma warning disable CS0612
                LastInitializationStep = Contracts.Scanning.Models.InitializationStep.Finished,
#pragma warning restore CS0612
                ScanType = ScanModelMapper.ToExternal(scanFinished.ScanType),
                Exception = null,
                ScanId = scanFinished.ScanId
            };
        }

        private static ThreatFileFound MapToEvent(ThreatFound threatFound)
        {
            return new ThreatFileFound(threatFound.FilePath, threatFound.ThreatName, threatFound.ThreatType,
                threatFound.FoundTimeUtc, threatFound.FoundByRealtimeProtection);
        }
    }
}
