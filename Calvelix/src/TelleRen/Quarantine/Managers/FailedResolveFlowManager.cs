/*
 * Turns a series of ThreatsResolved batches into user prompts and keeps state between calls. That
 * state is a queue of threat ids whose resolve failed for a missing directory and a set of ids
 * that failed and haven't succeeded since. Each call folds the batch into both, prompts for a
 * restore directory for at most one queued id, and shows the failure dialog only once the queue is
 * empty and the set isn't, then clears both. A chosen directory starts RestoreThreatToDirectory
 * and leaves that id queued, so the dialog waits for a later batch that removes it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using TelleRen.Threats;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.AntivirusService.Contracts.Quarantine.Models;
using Calvelix.AntivirusService.Contracts.Threats.Events;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Dialogs;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Utilities.Functional;
using DialogIconType = Calvelix.Dialogs.DialogTemplate.DialogIconType;
using LinkType = Calvelix.Common.Browsing.Messages.LinkType;

namespace TelleRen.Quarantine.Managers
{
    /// <summary>
    /// Class that manages the <see cref="ThreatsResolved"/> event, until all failed resolves are resolved.
    /// Asks to restore threats outside the protected area one by one, and aggregates the resolve failures for
    /// a single message, after it's finished.
    /// </summary>
    public class FailedResolveFlowManager : IFailedResolveFlowManager
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ILegacyDialogManager _dialogManager;
        private readonly IThreatsStore _threatsStore;
        private readonly IThreatClient _threatController;
        private readonly IDirectoryManager _directoryManager;
        /// <summary>
        /// Ids that failed in any batch so far and haven't succeeded since, whatever the error or
        /// resolve type; its count goes into the final dialog.
        /// </summary>
        private readonly HashSet<int> _failedToRestoreThreats;
        /// <summary>
        /// Ids awaiting a directory prompt, head first; UpdateAskToRestoreThreatIds replaces the
        /// whole queue rather than editing it.
        /// </summary>
        private Queue<int> _threatIdsAskForRestore;
        /// <summary>
        /// Not reset by Clear, so it counts restore-failure dialogs over this instance's lifetime.
        /// </summary>
        private int _totalTimesRestoreFailed;

        public FailedResolveFlowManager(
            IEventAggregator eventAggregator, 
            ILegacyDialogManager dialogManager, 
            IThreatsStore threatsStore, 
            IThreatClient threatController,
            IDirectoryManager directoryManager)
        {
            _eventAggregator = eventAggregator;
            _dialogManager = dialogManager;
            _threatsStore = threatsStore;
            _threatController = threatController;
            _directoryManager = directoryManager;
            _threatIdsAskForRestore = new Queue<int>();
            _failedToRestoreThreats = new HashSet<int>();
        }

        /// <summary>
        /// Worked example: a batch fails A with MissingDirectory and B with Unknown, giving queue
        /// [A] and set {A, B}. If the user picks a directory for A, the restore starts and A stays
        /// queued, so no dialog is shown yet. A later batch where A succeeds empties the queue and
        /// leaves {B}, so the dialog reports one failure and everything is cleared.
        /// </summary>
        public async Task HandleResolveFailures(ThreatsResolved threatsResolved, Action retryRestore, Action retryDelete)
        {
            UpdateAskToRestoreThreatIds(
                threatsResolved.SuccessfullyResolvedThreatIds, 
                threatsResolved.FailedToResolveThreatErrors);

            UpdateFailedToRestoreThreatIds(
                threatsResolved.SuccessfullyResolvedThreatIds, 
                threatsResolved.FailedToResolveThreatErrors.Select(a => a.ThreatId));

            await AskToRestoreIfNeeded();

            if (_threatIdsAskForRestore.Count > 0 || _failedToRestoreThreats.Count == 0)
            {
                // Show a message only when all selected threats have been flown through. And we know at least one failed.
                return;
            }

            // The retry callbacks are only handed on to the dialog; this class never calls them
            // itself.
            await ShowResolveFailedDialog(threatsResolved.ResolveType, retryRestore, retryDelete);
            // Runs after the dialog task completes; ResolveType values other than Remove and
            // Restore show nothing but still clear.
            Clear();
        }

        private async Task AskToRestoreIfNeeded()
        {
            if (_threatIdsAskForRestore.Count == 0)
            {
                return;
            }

            // Ask the user for a directory to restore the threat to. When no directory is selected,
            // move on to the next threat.
            var directorySelected = false;
            Option<string> result;
            // The head is only peeked, so a threat whose directory is chosen stays queued until a
            // later batch reports it succeeded or failed with an Unknown error.
            var selectedThreatId = _threatIdsAskForRestore.Peek();
            do
            {
                var threat = _threatsStore.GetThreatOrDefault(selectedThreatId);

                // A threat missing from the store opens the picker with an empty starting path.
                result = _directoryManager.SelectDirectory(threat?.FullPath ?? string.Empty);

                directorySelected = result.HasValue;

                // Take the next available element to be resolved. (ask for restore)
                if (!directorySelected)
                {
                    // A cancelled prompt drops the id from the queue for good, but it stays in the
                    // failed set and is counted in the final dialog.
                    _threatIdsAskForRestore.Dequeue();
                    if (_threatIdsAskForRestore.Count > 0)
                    {
                        selectedThreatId = _threatIdsAskForRestore.Peek();
                    }
                }

            } while (!directorySelected && _threatIdsAskForRestore.Count > 0);

            // At most one restore is requested per call, and result.Value is read only when a
            // directory was chosen.
            if(directorySelected)
                await _threatController.RestoreThreatToDirectory(selectedThreatId, result.Value);
        }

        private async Task ShowResolveFailedDialog(ResolveType resolveType, Action retryRestore, Action retryDelete)
        {
            switch (resolveType)
            {
                case ResolveType.Remove:
                    await ShowSomeThreatsDeletionFailed(_failedToRestoreThreats.Count, retryDelete);
                    break;

                case ResolveType.Restore:
                    // Incremented before showing, so the first restore-failure dialog passes 1 and
                    // offers no contact-support text, and the second passes 2 and does.
                    _totalTimesRestoreFailed += 1;
                    await ShowSomeThreatsRestoreFailed(_failedToRestoreThreats.Count, _totalTimesRestoreFailed, retryRestore);
                    break;
            }
        }

        private async Task ShowSomeThreatsRestoreFailed(int totalThreatRestoresFailed, int totalTimesRestoreFailed, Action retryRestore)
        {
            // E.g. 3 failures format 3 into the multi-threat title, while exactly 1 uses the
            // single-threat texts.
            var multiThreatMessage = totalThreatRestoresFailed > 1;
            var title = multiThreatMessage
                ? string.Format(CultureInfo.InvariantCulture, Texts.Antivirus_Quarantine_MultiThreatsRestoreFailedDialogMessage, totalThreatRestoresFailed)
                : Texts.Antivirus_Quarantine_SingleThreatRestoreFailedDialogMessage;

            var message = multiThreatMessage
                ? Texts.Antivirus_Quarantine_MultiThreatsRestoreFailedDialogDescription
                : Texts.Antivirus_Quarantine_SingleThreatRestoreFailedDialogDescription;

            var contactSupportText = totalTimesRestoreFailed > 1 ? Texts.ContactSupport : null;
            
            await _dialogManager.Show(
                DialogIconType.Warning,
                title,
                message,
                null,
                Texts.Antivirus_Quarantine_ThreatRestoreFailedDialogPrimatyActionText,
                contactSupportText,
                null,
                retryRestore,
                async () => await ContactSupport(),
                null,
                null,
                "ThreatRestoreFailed");
        }

        private async Task ShowSomeThreatsDeletionFailed(int totalThreatDeletionsFailed, Action retryDelete)
        {
            var multiThreatMessage = totalThreatDeletionsFailed > 1;
            var title = multiThreatMessage
                ? string.Format(CultureInfo.InvariantCulture, Texts.Antivirus_Quarantine_MultiThreatsDeletionFailedDialogMessage, totalThreatDeletionsFailed)
                : Texts.Antivirus_Quarantine_SingleThreatDeletionFailedDialogMessage;

            var message = multiThreatMessage
                ? Texts.Antivirus_Quarantine_MultiThreatsDeletionFailedDialogDescription
                : Texts.Antivirus_Quarantine_SingleThreatDeletionFailedDialogDescription;

            await _dialogManager.Show(
                DialogIconType.Warning,
                title,
                message,
                null,
                Texts.Antivirus_Quarantine_ThreatDeletionFailedDialogPrimatyActionText,
                null,
                null,
                retryDelete,
                null,
                null,
                null,
                "ThreatDeletionFailed");
        }

        /// <summary>
        /// Works on a list copy because a Queue can't drop arbitrary items; existing order is kept
        /// and new ids go to the end. E.g. queue [5] with failures 7 MissingDirectory and 5 Unknown
        /// becomes [7].
        /// </summary>
        private void UpdateAskToRestoreThreatIds(
            IEnumerable<int> successfullyResolvedThreatIds,
            ICollection<ResolveFailure> failedToResolveThreats)
        {
            var newThreatsAskToRestore = _threatIdsAskForRestore.ToList();

            // Only missing-directory failures can be offered a restore to another directory.
            var threatsCanBeRestored = failedToResolveThreats
                .Where(q => q.Error == ResolveError.MissingDirectory)
                .Select(s => s.ThreatId)
                .ToArray();

            // Skipping ids already queued stops a repeated missing-directory failure from being asked
            // about twice.
            foreach (var threat in threatsCanBeRestored.Where(x => !newThreatsAskToRestore.Contains(x)))
            {
                // Only add new ones.
                newThreatsAskToRestore.Add(threat);
            }

            foreach (var successThreatId in successfullyResolvedThreatIds)
            {
                // Make sure any success resolves are removed from the queue
                newThreatsAskToRestore.Remove(successThreatId);

                // Also remove it from the total failed threats.
                _failedToRestoreThreats.Remove(successThreatId);
            }

            // An unknown failure cancels any pending prompt for that id, even one queued by an
            // earlier missing-directory failure.
            foreach (var failedToResolveThreat in failedToResolveThreats.Where(y => y.Error == ResolveError.Unknown))
            {
                newThreatsAskToRestore.Remove(failedToResolveThreat.ThreatId);
            }

            // The new queue keeps the list's order, so the earliest-queued id is prompted next.
            _threatIdsAskForRestore = new Queue<int>(newThreatsAskToRestore);
        }

        /// <summary>
        /// Every failure is added whatever its error, then successes are removed, so an id reported
        /// as both failed and succeeded in one batch ends up absent.
        /// </summary>
        private void UpdateFailedToRestoreThreatIds(IEnumerable<int> successfullyResolvedThreatIds, IEnumerable<int> failedToResolveThreats)
        {
            // Make sure we have a new list of failed threat ids to restore.
            foreach (var failedThreat in failedToResolveThreats)
            {
                _failedToRestoreThreats.Add(failedThreat);
            }

            // Make sure we dont have any success threats, in the list of failed threads.
            foreach (var successThreatId in successfullyResolvedThreatIds)
            {
                _failedToRestoreThreats.Remove(successThreatId);
            }
        }

        /// <summary>
        /// Leaves _totalTimesRestoreFailed untouched.
        /// </summary>
        private void Clear()
        {
            _threatIdsAskForRestore.Clear();
            _failedToRestoreThreats.Clear();
        }

        private async Task ContactSupport()
        {
            // Published on the UI thread, asking for the browser to open the chat-with-us link.
            await _eventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.ChatWithUs));
        }
    }
}
