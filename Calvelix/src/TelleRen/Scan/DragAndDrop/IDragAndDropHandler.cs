/*
 * Reports whether dropping content is currently allowed for scanning.
 */
namespace TelleRen.Scan.DragAndDrop;

public interface IDragAndDropHandler
{
    bool IsDropAllowed { get; }
}
