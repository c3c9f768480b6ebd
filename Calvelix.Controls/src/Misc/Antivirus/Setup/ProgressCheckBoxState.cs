/*
 * Steps of a progress check box: not started, in progress, completed, failed.
 */
namespace Calvelix.Controls.Misc.Antivirus.Setup;

public enum ProgressCheckBoxState
{
    NotStarted,
    InProgress,
    Completed,
    Failed
}
