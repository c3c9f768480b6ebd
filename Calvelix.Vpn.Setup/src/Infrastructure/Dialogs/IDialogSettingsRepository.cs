/*
 * Declares async storage of a background-service warning flag and of a shown flag for each dialog
 * name; the per-dialog flag is read as a nullable bool.
 */
namespace Calvelix.Infrastructure.Dialogs;

public interface IDialogSettingsRepository
{
    Task<bool> GetIsBackgroundServiceWarningDisabled();
    Task SaveIsBackgroundServiceWarningDisabled();

    Task<bool?> GetIsDialogShown(string dialogName);
    Task SaveIsDialogShown(string dialogName, bool isShown);
}
