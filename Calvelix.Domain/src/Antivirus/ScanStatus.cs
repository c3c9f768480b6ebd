/*
 * Antivirus scan statuses, which tell completed scans from incomplete ones and split them by
 * whether threats were found; None is the default value.
 */
namespace Calvelix.Domain.Antivirus;

public enum ScanStatus
{
    None,
    InProgress,
    CompletedWithThreats,
    CompletedWithoutThreats,
    Incomplete,
    IncompleteWithoutThreats
}
