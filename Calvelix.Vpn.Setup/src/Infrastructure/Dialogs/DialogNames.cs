/*
 * String constants naming dialogs, matching the dialogName parameters of
 * IDialogSettingsRepository.
 */
namespace Calvelix.Infrastructure.Dialogs;

public static class DialogNames
{
    public const string ScheduledScansUpdated = "ScheduledScansUpdated";
}
