/*
 * Turns threat-detection events into persisted Threat records and announces each one with a
 * ThreatAdded event. HandleAsync for ThreatFileFound records realtime and on-demand detections at
 * once. The Handle overload for ThreatFileFound and HandleAsync for ThreatMovedToQuarantine
 * instead pair the two events by file path. They use a shared async lock and two pending
 * dictionaries, holding whichever event arrives first until its partner comes. Each completed pair
 * yields a quarantined Threat plus ThreatAdded and ThreatQuarantined events.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using ServiceStack;
using TelleRen.Persistence.Repositories;
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.Persistence;
using Calvelix.AntivirusService.Quarantine.Events;
using Calvelix.Messaging;
using Calvelix.Utilities;
using Calvelix.Utilities.FileSystem;

namespace Calvelix.AntivirusService.Quarantine.Managers
{
    /// <summary>
    /// Handles two event types and is subscribed to the aggregator by its own constructor, so its
    /// handlers can run as soon as an instance exists.
    /// </summary>
    public class ThreatBuilder
        : IHandle<ThreatFileFound>,
         IHandle<ThreatMovedToQuarantine>
    {
        private readonly IScanRepository _scanRepository;
        private readonly IThreatRepository _threatRepository;
        private readonly IEventAggregator _eventAggregator;
        private readonly IFileSystemService _fileSystemService;
        private readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Guards both pending dictionaries. Because the repository write and publishing happen
        /// while it is held, pairing of events is serialized.
        /// </summary>
        private readonly AsyncLock _eventLock = new AsyncLock();
        /// <summary>
        /// Found events keyed by file path, waiting for the quarantine-move event of the same path.
        /// </summary>
        private readonly Dictionary<string, ThreatFileFound> _foundEvents = new Dictionary<string, ThreatFileFound>();
        /// <summary>
        /// Move events keyed by file path, waiting for the found event of the same path.
        /// </summary>
        private readonly Dictionary<string, ThreatMovedToQuarantine> _movedEvents = new Dictionary<string, ThreatMovedToQuarantine>();

        public ThreatBuilder(IScanRepository scanRepository, IThreatRepository threatRepository, IEventAggregator eventAggregator, IFileSystemService fileSystemService)
        {
            this._scanRepository = scanRepository;
            this._threatRepository = threatRepository;
            this._eventAggregator = eventAggregator;
            this._fileSystemService = fileSystemService;

            this._eventAggregator.Subscribe(this, true);
        }


        public async Task HandleAsync(ThreatFileFound message, CancellationToken cancellationToken)
        {
            // Picks the recording path by who found the file; neither branch touches the pending
            // dictionaries.
            if (message.FoundByRealtimeProtection)
                await AddRealtimeProtectionThreat(message, cancellationToken);
            else
                await AddOnDemandThreat(message, cancellationToken);
        }

        public async Task Handle(ThreatFileFound message, CancellationToken cancellationToken)
        {
            using (await _eventLock.LockAsync())
            {
                _logger.Info("Threat file found. File: " + message.FilePath + ", Threat: " + message.MalwareName);
                // If a move event for the same path already arrived, it is taken out here and the
                // pair is recorded at once, so each pair produces one threat.
                if (_movedEvents.TryRemove(message.FilePath, out var moved))
                {
                    await AddQuarantinedThreat(message, moved, cancellationToken);
                }
                else
                {
                    _logger.Info("File " + message.FilePath + " not found in moved events, waiting for it");
                    // Indexer assignment means a second found event for a path still pending
                    // replaces the first rather than throwing.
                    _foundEvents[message.FilePath] = message;
                }
            }
        }

        public async Task HandleAsync(ThreatMovedToQuarantine message, CancellationToken cancellationToken)
        {
            using (await _eventLock.LockAsync())
            {
                // Mirror of the found-side pairing: whichever event arrives second completes the
                // pair.
                if (_foundEvents.TryRemove(message.FilePath, out var found))
                {
                    await AddQuarantinedThreat(found, message, cancellationToken);
                }
                else
                {
                    _logger.Info("File " + message.FilePath + " not found in found events, loading from storage");
                    // Parks the move event; no threat is stored until a found event for this path
                    // arrives.
                    _movedEvents[message.FilePath] = message;
                }
            }
        }

        private async Task AddRealtimeProtectionThreat(ThreatFileFound message, CancellationToken cancellationToken)
        {
            _logger.Info(message.FilePath + " found by realtime protection. Malware: " + message.MalwareName);
            // Infected downloads end here, before any scan lookup, storage or event.
            if (message.IsInfectedDownload) return;

            // Realtime detections are filed under the scan id returned for realtime protection
            // rather than under the latest scan.
            int scanId = await _scanRepository.GetRealtimeProtectionScanId();
            Threat threat = new Threat
            {
                Path = message.FilePath,
                Name = message.MalwareName,
                Type = message.MalwareType,
                ScanId = scanId,
                FoundDate = message.FoundTimeUtc,
                Status = ThreatStatus.Quarantined,
                SizeInBytes = GetFileSize(message.FilePath)
            };
            // The ThreatAdded event below reads threat.Id after this call, so it carries whatever
            // id the repository leaves on the object.
            await _threatRepository.AddThreat(threat);
            await _eventAggregator.PublishAsync(new ThreatAdded
            {
                Id = threat.Id,
                Path = threat.Path,
                Name = threat.Name,
                Type = threat.Type,
                ScanType = ScanType.UserInitiated,
                FoundTime = threat.FoundDate,
                SizeInBytes = threat.SizeInBytes,
                IsInArchive = message.IsInArchive
            }, cancellationToken);
        }

        private async Task AddOnDemandThreat(ThreatFileFound message, CancellationToken cancellationToken)
        {
            bool isArchive = message.Archive != null;
            // Only the entry flagged first in its archive produces a record. For example, an
            // archive with three infected entries yields one threat.
            if (isArchive && !message.Archive.IsFirstInArchive)
            {
                _logger.Info("found in archive, ignoring");
                return;
            }

            // Archive hits are recorded against the archive file, so both path and size describe
            // the archive rather than the inner entry.
            string filePath = isArchive ? message.Archive.ArchivePath : message.FilePath;

            // The returned scan is dereferenced without a null check, so this path expects a scan
            // to exist.
            Scan scan = await _scanRepository.GetLatestScan();
            Threat threat = new Threat
            {
                Path = filePath,
                Name = message.MalwareName,
                Type = message.MalwareType,
                ScanId = scan.Id,
                FoundDate = message.FoundTimeUtc,
                SizeInBytes = GetFileSize(filePath)
            };
            await _threatRepository.AddThreat(threat);
            await _eventAggregator.PublishAsync(new ThreatAdded
            {
                Id = threat.Id,
                Path = threat.Path,
                Name = threat.Name,
                Type = threat.Type,
                ScanType = scan.Type,
                IsScheduledScan = scan.ScheduleId != null,
                FoundTime = threat.FoundDate,
                SizeInBytes = threat.SizeInBytes,
                ArchiveCorrelationId = message.Archive?.CorrelationId
            }, cancellationToken);
        }

        private async Task AddQuarantinedThreat(ThreatFileFound found, ThreatMovedToQuarantine moved, CancellationToken cancellationToken)
        {
            _logger.Info("Adding quarantined threat. File: " + found.FilePath);
            (int scanId, ScanType scanType) = await GetScanInfo(found);
            // Built from both events: detection details come from the found event, and the
            // quarantine link comes from the move event.
            Threat threat = BuildThreat(found, moved, scanId);
            await _threatRepository.AddThreat(threat);
            await PublishThreatAddedEvent(threat, scanType, cancellationToken);
            // Published after ThreatAdded, linking the stored threat id to the quarantine item id
            // from the move event.
            await PublishThreatQuarantinedEvent(threat.Id, moved.Id, cancellationToken);
        }

        private long GetFileSize(string path)
        {
            // The boolean result is not consulted; the caller gets whatever the out parameter
            // holds.
            _fileSystemService.TryGetFileSizeInBytes(path, out long size);
            return size;
        }

        private async Task<(int ScanId, ScanType ScanType)> GetScanInfo(ThreatFileFound found)
        {
            // Realtime detections use the realtime scan id with ScanType.UserInitiated, the same
            // pairing AddRealtimeProtectionThreat uses.
            if (found.FoundByRealtimeProtection)
            {
                return (await _scanRepository.GetRealtimeProtectionScanId(), ScanType.UserInitiated);
            }

            Scan scan = await _scanRepository.GetLatestScan();
            return (scan.Id, scan.Type);
        }

        private async Task PublishThreatAddedEvent(Threat threat, ScanType scanType, CancellationToken cancellationToken)
        {
            // Unlike the other two publish sites, this event carries no size, archive or schedule
            // fields.
            await _eventAggregator.PublishAsync(new ThreatAdded
            {
                Id = threat.Id,
                Path = threat.Path,
                Name = threat.Name,
                Type = threat.Type,
                ScanType = scanType,
                FoundTime = threat.FoundDate
            }, cancellationToken);
        }

        private async Task PublishThreatQuarantinedEvent(int threatId, string quarantineItemId, CancellationToken cancellationToken)
        {
            await _eventAggregator.PublishAsync(new ThreatQuarantined(threatId, quarantineItemId), cancellationToken);
        }

        private static Threat BuildThreat(ThreatFileFound found, ThreatMovedToQuarantine moved, int scanId)
        {
            // Size is fixed at 0 instead of being read from disk, and QuarantineItemId ties the
            // record to the move event's Id.
            return new Threat
            {
                Path = found.FilePath,
                Name = found.MalwareName,
                Type = found.MalwareType,
                ScanId = scanId,
                FoundDate = found.FoundTimeUtc,
                QuarantineItemId = moved.Id,
                SizeInBytes = 0,
                Status = ThreatStatus.Quarantined
            };
        }
    }
}
