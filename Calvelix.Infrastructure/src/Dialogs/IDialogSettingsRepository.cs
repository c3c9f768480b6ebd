/*
 * Contract for persisting dialog settings. It covers the shown, reset, disable and history
 * lookups, each keyed by a dialog name string such as those in DialogNames. It also holds a
 * background-service warning flag, whose save takes no value. Finally, it reads and writes a count
 * of skipped scheduled-scan no-threat notifications as an int supplied by the caller.
 */
using System.Threading.Tasks;
using Calvelix.Domain.Dialogs;

namespace Calvelix.Infrastructure.Dialogs;

public interface IDialogSettingsRepository
{
    Task<bool> GetIsBackgroundServiceWarningDisabled();
    Task SaveIsBackgroundServiceWarningDisabled();
    /// <summary>
    /// Returns bool?, so the result can be true, false or no value.
    /// </summary>
    Task<bool?> GetIsDialogShown(string dialogName);
    Task<DialogDisplayHistoryEntry> GetDialogDisplayInfo(string dialogName);
    Task SaveDialogShown(string dialogName);
    Task ResetDialogShown(string dialogName);
    Task DisableDialog(string dialogName);
    Task<int> GetSkippedScheduledScanNoThreatNotificationCount();
    Task SaveSkippedScheduledScanNoThreatNotificationCount(int count);
}
