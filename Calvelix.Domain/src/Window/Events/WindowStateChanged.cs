/*
 * Message carrying a single flag that tells whether the window is open.
 */
namespace Calvelix.Domain.Window.Events;

public class WindowStateChanged
{
    public WindowStateChanged(bool isOpen)
    {
        IsOpen = isOpen;
    }

    public bool IsOpen { get; }
}
