/*
 * Decides whether a scan-result notification appears, thinning out no-threat notifications after
 * scheduled scans by means of a persisted skip counter. The counter only moves when callers report
 * each outcome: MarkNotificationAsShown after showing and MarkNotificationAsSkipped after
 * suppressing.
 */
using System.Threading.Tasks;
using Calvelix.Domain.Application;
using Calvelix.Infrastructure.Dialogs;

namespace Calvelix.Dialogs
{
    public class ScheduledScanNotificationManager : IScheduledScanNotificationManager
    {
        private readonly IDialogSettingsRepository _dialogSettingsRepository;
        private readonly NotificationDisplayOptions _options;

        public ScheduledScanNotificationManager(IDialogSettingsRepository dialogSettingsRepository,NotificationDisplayOptions options)
        {
            _dialogSettingsRepository = dialogSettingsRepository;
            _options = options;
        }

        public async Task<bool> ShouldShowNotification(bool anyThreatsFound, bool wasScheduled)
        {
            // Results with threats and unscheduled scans are always shown and leave the counter
            // untouched.
            if (anyThreatsFound || !wasScheduled) return true;

            var skippedCount = await _dialogSettingsRepository.GetSkippedScheduledScanNoThreatNotificationCount();

            return skippedCount == 0;
        }

        public async Task MarkNotificationAsSkipped()
        {
            var skipped = await _dialogSettingsRepository.GetSkippedScheduledScanNoThreatNotificationCount();

            // With the option set to 3: being shown sets the count to 1, and skips move it to 2
            // and 3. The third skip resets it to 0, so the next clean scheduled scan is shown;
            // three are suppressed between shown ones.
            if (skipped == _options.VisibleNoThreatsNotificationAfterCount)
            {
                await _dialogSettingsRepository.SaveSkippedScheduledScanNoThreatNotificationCount(0);
                return;
            }

            await _dialogSettingsRepository.SaveSkippedScheduledScanNoThreatNotificationCount(skipped + 1);
        }

        public async Task MarkNotificationAsShown()
        {
            await _dialogSettingsRepository.SaveSkippedScheduledScanNoThreatNotificationCount(1);
        }
    }
}
