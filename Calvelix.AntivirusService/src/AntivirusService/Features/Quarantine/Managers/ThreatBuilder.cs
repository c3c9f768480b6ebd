/*
 * Combines two events about the same threat, the file detection and its move into quarantine, into
 * one stored threat record, whichever event arrives first. The first event waits in a dictionary
 * keyed by file path until its partner arrives. All three handlers share one async lock, so
 * pairing, duplicate checks and inserts never interleave. A completed pair is mapped to a Threat.
 * If an unresolved threat with the same hash and path exists, the new quarantine item is removed.
 * Otherwise the threat is stored and ThreatAdded and ThreatQuarantined are published.
 * Unsynchronized engine threats get the same duplicate check but are stored without events.
 */
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.AntivirusService.Features.Quarantine.Events;
using Calvelix.AntivirusService.Features.Scanning.Mappers;
using TelleRen.Core.Contracts.Quarantine;
using TelleRen.Persistence.Contracts.Quarantine;
using TelleRen.Persistence.Contracts.Scanning;
using Calvelix.Messaging;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.Quarantine.Managers;

public class ThreatBuilder :
    IHandle<ThreatFileFound>,
    IHandle<ThreatMovedToQuarantine>,
    IHandle<UnsynchronizedThreatDetected>
{
    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();
    private readonly IScanRepository _scanRepository;
    /// <summary>
    /// Holds detections waiting for their quarantine event, keyed by file path; a second detection
    /// for the same path overwrites the first.
    /// </summary>
    private readonly ConcurrentDictionary<string, ThreatFileFound> _threatFilesFound = new();
    private readonly IThreatRepository _threatRepository;
    private readonly IEventAggregator _eventAggregator;
    /// <summary>
    /// Holds quarantine events waiting for their detection, keyed by file path; overwriting works
    /// the same way as for detections.
    /// </summary>
    private readonly ConcurrentDictionary<string, ThreatMovedToQuarantine> _threatsMovedToQuarantine = new();
    /// <summary>
    /// A single lock for all handlers means a pair can't be split across both dictionaries by two
    /// events for the same path arriving at once.
    /// </summary>
    private readonly AsyncLock _lock = new();
    private readonly IQuarantiner _quarantiner;

    public ThreatBuilder(
        IScanRepository scanRepository,
        IThreatRepository threatRepository,
        IEventAggregator eventAggregator,
        IQuarantiner quarantiner)
    {
        _scanRepository = scanRepository;
        _threatRepository = threatRepository;
        _eventAggregator = eventAggregator;
        _quarantiner = quarantiner;
        _eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(ThreatFileFound message, CancellationToken cancellationToken)
    {
        using var _ = await _lock.LockAsync();
        _logger.Info("Threat file found " + message.FilePath + " | " + message.MalwareName);
        // If the quarantine event for this path already arrived, it is removed from waiting and
        // paired now; otherwise this detection is parked.
        if (!_threatsMovedToQuarantine.TryRemove(message.FilePath, out var threatMovedToQuarantine))
        {
            _logger.Info("Threat " + message.FilePath + " is not yet moved to quarantine");
            _threatFilesFound[message.FilePath] = message;
            return;
        }

        await AddThreat(message, threatMovedToQuarantine, cancellationToken);
    }

    public async Task HandleAsync(ThreatMovedToQuarantine message, CancellationToken cancellationToken)
    {
        using var _ = await _lock.LockAsync();
        // This mirrors the detection handler: a waiting detection is paired, or this quarantine
        // event is parked under its path.
        if (!_threatFilesFound.TryRemove(message.FilePath, out var threatFileFound))
        {
            _logger.Info("Threat " + message.FilePath + " info is not yet received");
            _threatsMovedToQuarantine[message.FilePath] = message;
            return;
        }

        await AddThreat(threatFileFound, message, cancellationToken);
    }

    public async Task HandleAsync(UnsynchronizedThreatDetected message, CancellationToken cancellationToken)
    {
        using var _ = await _lock.LockAsync();
        // Engine items already carry a scan id and type, so no scan lookup is needed here.
        var threat = Map(message);
        bool isDuplicate = await IsDuplicate(threat);
        if (isDuplicate)
        {
            await ProcessDuplicateThreat(threat);
            return;
        }

        // Unlike paired threats, no ThreatAdded or ThreatQuarantined is published for these
        // records.
        await _threatRepository.AddThreat(threat);
    }

    private async Task AddThreat(
        ThreatFileFound threatFileFound,
        ThreatMovedToQuarantine threatQuarantined,
        CancellationToken cancellationToken)
    {
        var (scanId, scanType) = await GetScan(threatFileFound);
        var threat = Map(threatFileFound, threatQuarantined, scanId);
        // A duplicate is an unresolved threat with the same Sha256 and path; in that case the new
        // quarantine copy is discarded, and no second record is added.
        bool isDuplicate = await IsDuplicate(threat);
        if (isDuplicate)
        {
            await ProcessDuplicateThreat(threat);
            return;
        }

        _logger.Info("Adding threat to quarantine " + threatFileFound.FilePath);
        await _threatRepository.AddThreat(threat);
        // Both events are published only after the repository insert and carry threat.Id;
        // ThreatAdded is published before ThreatQuarantined.
        await PublishThreatAdded(threat, scanType, cancellationToken);
        await PublishThreatQuarantined(threat.Id, threatQuarantined.Id, cancellationToken);
    }

    private async Task<bool> IsDuplicate(Threat threat)
    {
        // Every unresolved threat is loaded on each check, so the cost grows with their number.
        var unresolvedThreats = await _threatRepository.GetAllUnresolvedThreatsWithDetails();
        return unresolvedThreats.Any(s => s.Sha256 == threat.Sha256 && s.Path == threat.Path);
    }

    private async Task ProcessDuplicateThreat(Threat threat)
    {
        _logger.Info("Removing threat duplicate " + threat.Path);
        // The duplicate is never stored, whatever this removal call does.
        await _quarantiner.TryRemove(threat.QuarantineItemId);
    }

    private async Task<(int, ScanType)> GetScan(ThreatFileFound threatFound)
    {
        // Realtime detections go to the realtime scan, which is created if missing; all other
        // detections go to the latest scan in the repository.
        if (threatFound.FoundByRealtimeProtection)
        {
            var realtimeScanId = await _scanRepository.EnsureRealtimeScanExists();
            return (realtimeScanId, ScanType.RealtimeProtection);
        }

        var scan = await _scanRepository.GetLatestScan();
        return (scan.Id, scan.Type);
    }

    private async Task PublishThreatAdded(Threat threat, ScanType scanType, CancellationToken cancellationToken)
    {
        var threatAdded = new ThreatAdded
        {
            Id = threat.Id,
            Path = threat.Path,
            Name = threat.Name,
            Type = threat.Type,
            ScanType = scanType.ToExternal(),
            FoundTime = threat.FoundDate
        };
        await _eventAggregator.PublishAsync(threatAdded, cancellationToken);
    }

    private async Task PublishThreatQuarantined(int threatId, string quarantineItemId, CancellationToken cancellationToken)
    {
        var threatQuarantined = new ThreatQuarantined(threatId, quarantineItemId);
        await _eventAggregator.PublishAsync(threatQuarantined, cancellationToken);
    }

    /// <summary>
    /// Path, name, type and found time come from the detection, while the item id and hash come
    /// from the quarantine event. SizeInBytes is always 0 and the status is New.
    /// </summary>
    private static Threat Map(ThreatFileFound threatFileFound, ThreatMovedToQuarantine threatMovedToQuarantine, int scanId)
    {
        return new Threat
        {
            Path = threatFileFound.FilePath,
            Name = threatFileFound.MalwareName,
            Type = threatFileFound.MalwareType,
            ScanId = scanId,
            FoundDate = threatFileFound.FoundTimeUtc,
            QuarantineItemId = threatMovedToQuarantine.Id,
            Sha256 = threatMovedToQuarantine.Sha256,
            SizeInBytes = 0,
            Status = TelleRen.Persistence.Contracts.Quarantine.ThreatStatus.New,
            WasReviewed = false,
            IsMarkedForDeletion = false
        };
    }

    private static Threat Map(UnsynchronizedThreatDetected unsynchronizedThreat)
    {
        return new Threat
        {
            FoundDate = unsynchronizedThreat.FoundDate,
            IsMarkedForDeletion = false,
            Name = unsynchronizedThreat.Name,
            Path = unsynchronizedThreat.Path,
            QuarantineItemId = unsynchronizedThreat.QuarantineItemId,
            ScanId = unsynchronizedThreat.ScanId,
            Sha256 = unsynchronizedThreat.Sha256,
            Type = unsynchronizedThreat.Type,
            Status = TelleRen.Persistence.Contracts.Quarantine.ThreatStatus.New,
            WasReviewed = false,
            SizeInBytes = 0,
        };
    }
}
