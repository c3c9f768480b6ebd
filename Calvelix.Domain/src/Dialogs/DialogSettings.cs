/*
 * Dialog preferences: a warning toggle, a skipped-notification count and a history set that starts
 * empty.
 */
using System.Collections.Generic;

namespace Calvelix.Domain.Dialogs
{
    public class DialogSettings
    {
        public bool IsBackgroundServiceWarningDisabled { get; set; }

        public int SkippedScheduledScanNoThreatNotificationCount { get; set; }

        public HashSet<DialogDisplayHistoryEntry> DialogDisplayHistory { get; set; } = [];
    }
}
