/*
 * Empty message type whose arrival alone signals that a file drag ended.
 */
namespace TelleRen.Scan.Messages;

public class FileDragStopped
{
}
