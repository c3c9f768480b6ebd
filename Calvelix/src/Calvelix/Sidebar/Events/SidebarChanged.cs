/*
 * Event carrying which sidebar window is now active.
 */
namespace Calvelix.Sidebar.Events;

public class SidebarChanged
{
    public SidebarChanged(SidebarWindows activeSidebar)
    {
        ActiveSidebar = activeSidebar;
    }

    public SidebarWindows ActiveSidebar { get; }
}
