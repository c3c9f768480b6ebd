/*
 * Keeps the client-side list of unresolved threats and the list of threats from the latest
 * non-scheduled scan, kept current from event-aggregator messages. Service availability and
 * leftover removal reload the whole list from the threat client; ThreatAdded, ThreatsResolved,
 * ThreatQuarantined and ThreatsReviewed patch it in place, and scan starts clear the latest-scan
 * list. Most changes end by publishing ThreatsChanged on the UI thread so listeners re-read the
 * exposed properties. Marking, deleting and restoring are forwarded to the threat client, and one
 * quarantine calculator is shared with every ThreatModel so retention settings apply to all of
 * them.
 */
using Caliburn.Micro;
using TelleRen.Threats.Events;
using TelleRen.Threats.Mappers;
using TelleRen.Threats.Models;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Contracts.Threats.Events;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities;
using System.Collections.ObjectModel;
using AntivirusServiceContracts = Calvelix.AntivirusService.Contracts;

namespace TelleRen.Threats
{
    public class ThreatsStore : IThreatsStore,
        IHandle<AntivirusServiceAvailabilityChanged>,
        IHandle<AntivirusServiceContracts.Scanning.Events.ScanInitializationStarted>,
        IHandle<AntivirusServiceContracts.Scanning.Events.FileScanStarted>,
        IHandle<ThreatsResolved>,
        IHandle<ThreatQuarantined>,
        IHandle<AntivirusServiceContracts.Quarantine.Events.QuarantineAutoDeleteStateChanged>,
        IHandle<ThreatsReviewed>,
        IHandle<ThreatAdded>,
        IHandle<LeftoverThreatsRemoved>
    {
        private readonly IThreatClient _threatClient;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Single instance handed to every ThreatModel, so changing its retention period or
        /// auto-delete start changes the remaining days shown by all of them.
        /// </summary>
        private readonly RemainingDaysInQuarantineCalculator _remainingDaysInQuarantineCalculator;
        private readonly ObservableCollection<ThreatModel> _threats;
        /// <summary>
        /// Threats from the latest non-scheduled scan; resolved entries stay here with their
        /// ResolveAction set, while they are removed from _threats.
        /// </summary>
        private readonly ObservableCollection<ThreatModel> _latestScanThreats;

        public ThreatsStore(IThreatClient threatClient, IEventAggregator eventAggregator, RemainingDaysInQuarantineCalculator remainingDaysInQuarantineCalculator)
        {
            _threatClient = threatClient;
            _eventAggregator = eventAggregator;
            _remainingDaysInQuarantineCalculator = remainingDaysInQuarantineCalculator;
            _threats = new ObservableCollection<ThreatModel>();
            _latestScanThreats = new ObservableCollection<ThreatModel>();
        }

        public async Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
        {
            if (message.IsAvailable)
            {
                // Settings are loaded before notifying so listeners that read remaining days see
                // the new retention values; an unavailable service leaves both lists as they are.
                await LoadThreats();
                await LoadQuarantineSettings();
                await NotifyThreatsChanged();
            }
        }

        public async Task HandleAsync(AntivirusServiceContracts.Scanning.Events.FileScanStarted message, CancellationToken cancellationToken)
        {
            await ResetLatestScan();
        }

        public async Task HandleAsync(LeftoverThreatsRemoved message, CancellationToken cancellationToken)
        {
            await LoadThreats();
            await NotifyThreatsChanged();
        }

        public Task HandleAsync(AntivirusServiceContracts.Quarantine.Events.QuarantineAutoDeleteStateChanged message, CancellationToken cancellationToken)
        {
            // Only the shared calculator changes and no ThreatsChanged is published, so remaining
            // days update whenever views next read them.
            _remainingDaysInQuarantineCalculator.AutoDeleteStartedAt = message.StartedAt;
            return Task.CompletedTask;
        }

        public async Task HandleAsync(AntivirusServiceContracts.Scanning.Events.ScanInitializationStarted message, CancellationToken cancellationToken)
        {
            await ResetLatestScan();
        }

        public async Task HandleAsync(ThreatAdded message, CancellationToken cancellationToken)
        {
            var threatModel = new ThreatModel(message.Id, message.Path, message.FoundTime, _remainingDaysInQuarantineCalculator)
            {
                Name = message.Name,
                Type = message.Type,
                ScanDetails = new ScanDetails(message.ScanType, message.IsScheduledScan),
                SizeInBytes = message.SizeInBytes,
                IsNew = true
            };

            // Scheduled-scan threats go only to the full list; both lists insert at index 0, so
            // the newest threat comes first.
            if (!message.IsScheduledScan)
            {
                _latestScanThreats.Insert(0, threatModel);
            }

            await AddThreatAndNotify(threatModel);
        }

        public Task HandleAsync(ThreatQuarantined message, CancellationToken cancellationToken)
        {
            var threat = GetThreatOrDefault(message.ThreatId);
            // An id not in the list is ignored, and a null quarantine id is stored as empty by the
            // model setter; no ThreatsChanged is published.
            if (threat != null)
            {
                threat.QuarantineItemId = message.QuarantineId;
            }

            return Task.CompletedTask;
        }

        public async Task HandleAsync(ThreatsResolved message, CancellationToken cancellationToken)
        {
            var threatIds = new HashSet<int>(message.SuccessfullyResolvedThreatIds);
            // The array copy is needed because the loop below removes items from _threats, which
            // would otherwise break the enumeration; ids not in the list are skipped.
            var resolvedThreats = _threats.Where(candidate => threatIds.Contains(candidate.ThreatId)).ToArray();
            if (resolvedThreats.Length == 0)
            {
                // Nothing matched, so no ThreatsChanged is published.
                return;
            }

            foreach (var threat in resolvedThreats)
            {
                _threats.Remove(threat);

                var latestScanThreat = _latestScanThreats.FirstOrDefault(scanThreat => scanThreat.ThreatId == threat.ThreatId);
                if (latestScanThreat != null)
                {
                    // The latest-scan entry stays but gets the mapped action, e.g.
                    // ResolveType.Remove sets Delete, which drops it from
                    // LatestScanUnresolvedThreats.
                    latestScanThreat.ResolveAction = message.ResolveType.ToThreatResolveAction();
                }
            }

            await NotifyThreatsChanged();
        }

        public async Task HandleAsync(ThreatsReviewed message, CancellationToken cancellationToken)
        {
            // The message's contents are not read; every local threat is marked reviewed.
            foreach (var threat in Threats.ToArray())
            {
                threat.WasReviewed = true;
            }

            await NotifyThreatsChanged();
        }

        public IReadOnlyList<ThreatModel> Threats
        {
            get { return _threats; }
        }

        public IReadOnlyList<ThreatModel> AllLatestScanThreats
        {
            get { return _latestScanThreats; }
        }

        public IReadOnlyList<ThreatModel> LatestScanUnresolvedThreats
        {
            get
            {
                // Builds a new list on each read, keeping only entries whose ResolveAction is
                // still None.
                return _latestScanThreats.Where(threat => threat.ResolveAction == ThreatResolveAction.None).ToList();
            }
        }

        public bool HasLatestScanThreats
        {
            // Counts only unresolved latest-scan threats, so a scan whose threats were all
            // resolved reports false.
            get { return LatestScanUnresolvedThreats.Count > 0; }
        }

        public bool HasUnresolvedThreats
        {
            // True when any threat is in the list, since resolved threats are removed from it.
            get { return Threats.Any(); }
        }

        public bool HasThreatsToReview
        {
            get { return Threats.Any(threat => !threat.WasReviewed); }
        }

        public int ThreatsToReviewCount
        {
            get { return Threats.Count(threat => !threat.WasReviewed); }
        }

        public ThreatModel GetThreatOrDefault(int threatId)
        {
            return _threats.FirstOrDefault(threat => threat.ThreatId == threatId);
        }

        public async Task<long> GetRealtimeProtectionThreatsCount()
        {
            var result = await _threatClient.GetUnresolvedRealtimeProtectionThreatsCount();
            return result.ValueOrDefault;
        }

        public async Task ReviewThreats()
        {
            // The client is called only if some threat is unreviewed; the local WasReviewed flags
            // are left to the ThreatsReviewed handler.
            if (HasThreatsToReview)
            {
                await _threatClient.ReviewThreats();
            }
        }

        public void ResetThreatStatus()
        {
            foreach (var threat in Threats.ToArray())
            {
                // Only clears the local IsNew flags; nothing is sent to the client and no
                // ThreatsChanged is published.
                threat.IsNew = false;
            }
        }

        public async Task DeleteThreats()
        {
            // The local lists are not touched here; they change only through the event handlers or
            // a reload.
            await _threatClient.DeleteThreats();
        }

        public async Task RestoreThreats()
        {
            await _threatClient.RestoreThreats();
        }

        public async Task UpdateThreatSelection(ThreatModel threat, bool shouldBeMarkedForDeletion)
        {
            // The local flag is set only after the client call returns, so if the call throws the
            // model keeps its old value.
            await _threatClient.UpdateThreatMarkedForDeletion(threat.ThreatId, shouldBeMarkedForDeletion);
            threat.IsMarkedForDeletion = shouldBeMarkedForDeletion;
        }

        public async Task MarkAllThreatsForDeletion()
        {
            var result = await _threatClient.MarkAllThreatsForDeletion();

            // Local flags change only when the client reports success; a failed result leaves
            // every model as it was.
            await result.OnSuccessAsync(() =>
            {
                SetIsMarkedForDeletionForAllThreats(true);
                return Task.CompletedTask;
            });
        }

        public async Task UnmarkAllThreatsForDeletion()
        {
            var result = await _threatClient.UnmarkAllThreatsForDeletion();

            await result.OnSuccessAsync(() =>
            {
                SetIsMarkedForDeletionForAllThreats(false);
                return Task.CompletedTask;
            });
        }

        private void SetIsMarkedForDeletionForAllThreats(bool isMarkedForDeletion)
        {
            foreach (var threat in _threats)
            {
                threat.IsMarkedForDeletion = isMarkedForDeletion;
            }
        }

        private async Task LoadQuarantineSettings()
        {
            var result = await _threatClient.GetQuarantineDetails();
            result.OnSuccess(details =>
            {
                _remainingDaysInQuarantineCalculator.ThreatRetentionPeriod = details.ThreatRetentionPeriod;
                _remainingDaysInQuarantineCalculator.AutoDeleteStartedAt = details.AutoDeleteStartedAt;
            });
        }

        private async Task LoadThreats()
        {
            var result = await _threatClient.GetAllUnresolvedThreatsWithDetails();
            // A missing value is treated as an empty list, so a failed query clears both lists.
            var threats = result.ValueOrDefault ?? new List<ThreatQueryModel>();

            _threats.Clear();
            // The latest-scan list is cleared and not refilled here, so after a reload it stays
            // empty until new ThreatAdded messages arrive.
            _latestScanThreats.Clear();
            threats.ForEach(threat =>
            {
                // Each item is inserted at index 0, so the loaded order is reversed, e.g. A, B, C
                // ends as C, B, A; IsNew is set to the opposite of WasReviewed.
                AddThreat(new ThreatModel(threat.ThreatId, threat.Path, threat.FoundDate, _remainingDaysInQuarantineCalculator)
                {
                    Name = threat.Name,
                    QuarantinePath = threat.QuarantinePath,
                    QuarantineItemId = threat.QuarantineItemId,
                    ScanDetails = new ScanDetails(threat.ScanType, threat.IsScanScheduled),
                    Type = threat.Type,
                    IsMarkedForDeletion = threat.IsMarkedForDeletion,
                    SizeInBytes = threat.SizeInBytes,
                    WasReviewed = threat.WasReviewed,
                    IsNew = !threat.WasReviewed
                });
            });
        }

        private async Task AddThreatAndNotify(ThreatModel threat)
        {
            AddThreat(threat);

            await NotifyThreatsChanged();
        }

        private void AddThreat(ThreatModel threat)
        {
            _threats.Insert(0, threat);
        }

        private async Task ResetLatestScan()
        {
            _latestScanThreats.Clear();
            await NotifyThreatsChanged();
        }

        private async Task NotifyThreatsChanged()
        {
            // The message carries no data, so handlers must read the store's properties again to
            // see what changed.
            await _eventAggregator.PublishOnUIThreadAsync(new ThreatsChanged());
        }
    }
}
