using Calvelix.Controls.Menu;

namespace Calvelix.Sidebar;
public partial class SidebarView : ExpandableSidebar
{
}
