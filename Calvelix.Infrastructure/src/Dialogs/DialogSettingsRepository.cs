/*
 * Keeps per-user dialog preferences: a flag muting the background service warning, a count of
 * skipped no-threat notifications for scheduled scans, and a per-dialog history of shown, disabled
 * and last-shown state. Reads go straight to IUserSettingsStorage. Every write goes through
 * UpdateSettings, which loads the stored DialogSettings, applies a change delegate and saves the
 * result while holding one AsyncLock. The per-dialog writes share UpdateEntry, which finds the
 * entry by DialogName or creates one when none exists.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Calvelix.Domain.Dialogs;
using Calvelix.Domain.Settings;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Dialogs
{
    public class DialogSettingsRepository : IDialogSettingsRepository
    {
        private readonly IUserSettingsStorage _settingsStorage;
        /// <summary>
        /// Serializes the read-change-save sequence in UpdateSettings for callers of this instance,
        /// so two overlapping writes cannot load the same settings and have the later save drop the
        /// earlier change. The read methods do not take this lock.
        /// </summary>
        private readonly AsyncLock _mutex = new AsyncLock();

        public DialogSettingsRepository(IUserSettingsStorage storage)
        {
            _settingsStorage = storage;
        }

        public async Task SaveIsBackgroundServiceWarningDisabled()
        {
            await UpdateSettings(settings => settings.IsBackgroundServiceWarningDisabled = true);
        }

        public async Task<bool> GetIsBackgroundServiceWarningDisabled()
        {
            var settings = await _settingsStorage.GetDialogSettings();
            return settings.IsBackgroundServiceWarningDisabled;
        }

        public async Task<bool?> GetIsDialogShown(string dialogName)
        {
            var settings = await _settingsStorage.GetDialogSettings();
            var historyEntry =
                settings.DialogDisplayHistory.FirstOrDefault(entry => entry.DialogName == dialogName);
            // Yields null rather than false when the dialog has no history entry, so callers can
            // tell a dialog that was never recorded apart from one recorded as not shown.
            return historyEntry?.IsShown ?? null;
        }

        public async Task SaveIsDialogShown(string dialogName, bool isShown)
        {
            await UpdateSettings(settings =>
            {
                var historyEntry =
                    settings.DialogDisplayHistory.FirstOrDefault(entry => entry.DialogName == dialogName) ??
                    new DialogDisplayHistoryEntry() {DialogName = dialogName};
                historyEntry.IsShown = isShown;
                settings.DialogDisplayHistory.Add(historyEntry);
            });
        }

        /// <summary>
        /// A dialog with no history yet gives a fresh entry: not shown, not disabled.
        /// </summary>
        public async Task<DialogDisplayHistoryEntry> GetDialogDisplayInfo(string dialogName)
        {
            var settings = await _settingsStorage.GetDialogSettings();
            return settings.DialogDisplayHistory.FirstOrDefault(entry => entry.DialogName == dialogName) ??
                   new DialogDisplayHistoryEntry { DialogName = dialogName };
        }

        public async Task SaveDialogShown(string dialogName)
        {
            await UpdateEntry(dialogName, entry =>
            {
                entry.IsShown = true;
                // Stamped in UTC; ResetDialogShown sets it back to null.
                entry.LastTimeShown = DateTimeOffset.UtcNow;
            });
        }

        public async Task ResetDialogShown(string dialogName)
        {
            await UpdateEntry(dialogName, entry =>
            {
                entry.IsShown = false;
                entry.LastTimeShown = null;
            });
        }

        public async Task DisableDialog(string dialogName)
        {
            await UpdateEntry(dialogName, entry => entry.IsDisabled = true);
        }

        public async Task<int> GetSkippedScheduledScanNoThreatNotificationCount()
        {
            var settings = await _settingsStorage.GetDialogSettings();
            return settings.SkippedScheduledScanNoThreatNotificationCount;
        }

        public async Task SaveSkippedScheduledScanNoThreatNotificationCount(int count)
        {
            await UpdateSettings(settings => settings.SkippedScheduledScanNoThreatNotificationCount = count);
        }

        /// <summary>
        /// Runs update on the first history entry whose DialogName is an ordinal, case-sensitive
        /// string match for dialogName, or on a new entry holding only that name, all inside the
        /// locked UpdateSettings.
        /// </summary>
        private async Task UpdateEntry(string dialogName, global::System.Action<DialogDisplayHistoryEntry> update)
        {
            await UpdateSettings(settings =>
            {
                var historyEntry =
                    settings.DialogDisplayHistory.FirstOrDefault(entry => entry.DialogName == dialogName) ??
                    new DialogDisplayHistoryEntry { DialogName = dialogName };
                update(historyEntry);
                settings.DialogDisplayHistory.Add(historyEntry);
            });
        }

        private async Task<DialogSettings> UpdateSettings(
            global::System.Action<DialogSettings> update)
        {
            // The using block disposes the value LockAsync returns when the block ends, including
            // when loading, the update delegate or Save throws.
            using (await _mutex.LockAsync())
            {
                var settings = await _settingsStorage.GetDialogSettings();
                update(settings);
                await _settingsStorage.Save(settings);

                // Returns the instance that was just saved; the public callers in this class await
                // it only for completion.
                return settings;
            }
        }
    }
}
