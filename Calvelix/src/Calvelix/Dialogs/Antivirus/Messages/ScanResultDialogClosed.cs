/*
 * An empty class with no members, serving as a message marker type.
 */
namespace Calvelix.Dialogs.Antivirus.Messages;

public class ScanResultDialogClosed
{
}
